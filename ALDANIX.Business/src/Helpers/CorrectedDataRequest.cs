/*
 * Turns a DataRequest into a flat form for SQLite. Fill copies the repo names, rewrites the where
 * clause with RefactorWhereClause and joins the orderings and columns with RefactorList.
 * RefactorWhereClause changes single quotes to double quotes and renames each distinct @name to
 * @0, @1 and so on, in order of first appearance. Fill leaves PageNumber and NumberPerPage at 0.
 */
using System.Collections.Generic;
using System.Linq;
using ALDANIX.Business.Request;

namespace ALDANIX.Business.Helpers
{
    /// <summary>
    /// Holds a refactored data request.
    /// </summary>
    public class CorrectedDataRequest
    {
        /// <summary>Load the properties based on a DataRequest</summary>
        /// <param name="request">DataRequest object</param>
        public static CorrectedDataRequest Fill(DataRequest request)
        {
            var retval = new CorrectedDataRequest
            {
                RepoName = request.RepoName,
                JoinRepo = request.JoinRepo,
                WhereClause = RefactorWhereClause(request.WhereClause),
                OrderBy = RefactorList(request.Orderings.Select((o) => string.Format("{0} {1}", o.FieldName, o.Direction))),
                Columns = RefactorList(request.Columns)
            };

            return retval;
        } 

        public string RepoName { get; set; }

        public string JoinRepo { get; set; }

        public string Columns { get; set; }

        public string WhereClause { get; set; }

        public string OrderBy { get; set; }

        public int PageNumber { get; set; }

        public int NumberPerPage { get; set; }

        /// <summary>Edit the list to remove ' for SQLite</summary>
        /// <param name="source">List of string</param>
        /// <returns>Comma delimited string</returns>
        public static string RefactorList(IEnumerable<string> source)
        {
            // For example, ["Id","Na'me"] gives "Id,Name", and an empty source gives "".
            var retval = string.Join(",", source.ToArray());
            return retval.Replace("'", "");
        }

        /// <summary>Refactors the where clause</summary>
        /// <param name="clause">Where clause</param>
        /// <returns>Refactored where clause</returns>
        public static string RefactorWhereClause(string clause)
        {
            // A null clause throws here, so Fill needs a request whose WhereClause is set.
            var retval = clause.Replace("'", "\"");

            var ix = retval.IndexOf("@");
            var indexlist = new List<int>();
            var i = 0;

            while (ix >= 0)
            {
                indexlist.Add(retval.IndexOf(",", ix));
                indexlist.Add(retval.IndexOf(")", ix));
                indexlist.Add(retval.IndexOf("\n", ix));
                indexlist.Add(retval.IndexOf(" ", ix));
                indexlist.Add(retval.IndexOf("|", ix));

                indexlist.Sort();


                // With no delimiter found, FirstOrDefault gives 0, which is never past ix, so the
                // name runs to the end of the text.
                var ir = indexlist.FirstOrDefault((x) => x >= 0);
                if (ir <= ix) ir = retval.Length;

                var key = retval.Substring(ix, ir - ix);
                // A name already renumbered, such as a later copy of a repeated name, is skipped,
                // so it keeps its first number.
                if (!Enumerable.Range(0, i).Any(n => key == "@" + n))
                {
                    // Every copy is replaced at once, e.g. "A = @a or B = @a" becomes "A = @0 or B
                    // = @0".
                    retval = retval.Replace(key, string.Format("@{0}", i));

                    i++;
                }
                // Steps past the @ and the first digit just written, so the next search finds the
                // following parameter.
                ix += 2;
                ix = retval.IndexOf("@", ix);
                indexlist.Clear();
            }

            // SQLite does not expect ')' in parameter key.

            return retval;
        }

    }
}
