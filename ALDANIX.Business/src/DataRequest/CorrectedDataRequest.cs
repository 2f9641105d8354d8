/*
 * Converts a DataRequest into a flattened form that carries the same repository names,
 * comma-separated column and ordering strings, and where clauses whose parameters are renumbered.
 * Fill is the entry point. It runs RefactorList over the columns and over each ordering joined as
 * "FieldName Direction". It runs RefactorWhereClause over both clauses.
 */
using System;
using System.Collections.Generic;
using System.Linq;

#nullable enable
namespace ALDANIX.Business.DataRequest
{
    public class CorrectedDataRequest
    {
        /// <summary>
        /// Fill never sets PageNumber and NumberPerPage, so they stay 0. request.Orderings and
        /// request.Columns must be non-null.
        /// </summary>
        public static CorrectedDataRequest Fill(DataRequest request)
        {
            return new CorrectedDataRequest
            {
                RepoName = request.RepoName,
                JoinRepo = request.JoinRepo,

                LinqClause = RefactorWhereClause(request.LinqClause),
                JoinWhereClause = RefactorWhereClause(request.JoinWhereClause),
                OrderBy = RefactorList(request.Orderings.Select(o=>o.FieldName +" "+o.Direction)),
                Columns = RefactorList(request.Columns)
            };
        }
        public string RepoName { get; set; }
        public string? JoinRepo { get; set; }
        public string Columns { get; set; }
        public string? LinqClause { get; set; }
        public string? JoinWhereClause { get; set; }
        public string OrderBy { get; set; }
        public int PageNumber { get; set; }
        public int NumberPerPage { get; set; }




        /// <summary>
        /// Drops every entry that contains a dot, joins the rest with commas and strips single
        /// quotes, so ["Id","Customer.Name","Date DESC"] becomes "Id,Date DESC".
        /// </summary>
        public static string RefactorList(IEnumerable<string> source)
        {
            return string.Join(",",source.Where(s=>!s.Contains(".")).ToArray()).Replace("'", "");
        }

        /// <summary>
        /// Null passes through as null; an empty clause comes back unchanged.
        /// </summary>
        public static string? RefactorWhereClause(string? clause)
        {
            if (clause == null)
            {
                return null;
            }
            else
            {
                var refactory = clause.Replace("'", "\"");
                // Scans the clause for each "@" token and gives it the next sequential number.
                var indexOfArg = refactory.IndexOf("@");
                var listOfIndexs = new List<int>();
                var argNumber = 0;
                while (indexOfArg >= 0)
                {


                    listOfIndexs.Add(refactory.IndexOf(",", indexOfArg));
                    listOfIndexs.Add(refactory.IndexOf(")", indexOfArg));
                    listOfIndexs.Add(refactory.IndexOf("\n", indexOfArg));
                    listOfIndexs.Add(refactory.IndexOf(" ", indexOfArg));
                    listOfIndexs.Add(refactory.IndexOf("|", indexOfArg));


                    listOfIndexs.Sort();
                    // The token ends at the nearest comma, ")", newline, space or "|" after the
                    // "@", or at the end of the text if none follows.
                    var indexOfEnd = listOfIndexs.Where(x => x >= 0).DefaultIfEmpty(refactory.Length).First();

                    var source = refactory.Substring(indexOfArg, indexOfEnd - indexOfArg);

                    // A token already equal to "@n" for a number below argNumber is left alone.
                    // Any other token is replaced everywhere it occurs, so "A == @x || B > @x"
                    // becomes "A == @0 || B > @0".
                    if (!Enumerable.Range(0, argNumber).Any(n => source == "@" + n))
                    {
                        refactory = refactory.Replace(source, string.Format("@{0}", argNumber)
                            );


                        argNumber = argNumber + 1;
                    }
                    // Steps past the two characters of the new "@n" before searching for the next
                    // "@".
                    indexOfArg = indexOfArg + 2;

                    indexOfArg = refactory.IndexOf("@", indexOfArg);

                    listOfIndexs.Clear();
                }

                return refactory;


            }
        }
    }
}
