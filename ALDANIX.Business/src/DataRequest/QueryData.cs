/*
 * Wraps a data request and its session as a MediatR request whose handler answers with
 * DataResults.
 */
using ALDANIX.Business.Responses;
using MediatR;

namespace ALDANIX.Business.DataRequest
{
    public class QueryData : IRequest<DataResults>
    {
        public DataRequest Request { get; set; }
        public SessionInfo Session { get; set; }
        /// <summary>
        /// Sets both properties in one step; neither argument is checked for null.
        /// </summary>
        public static QueryData Load(SessionInfo session, DataRequest request)
        {
            var query = new QueryData { Request = request, Session = session };
            return query;
        }
    }
}
