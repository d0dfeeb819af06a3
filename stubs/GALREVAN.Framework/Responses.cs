// Stand-in for the maker's framework: the response envelopes that the directory service sends.
using System.Collections.Generic;

namespace GALREVAN.Framework.ApiUtils.Responses
{
    public class ResponsePagination<T>
    {
        public List<T> Data { get; set; }
    }

    public class ResponseObject<T>
    {
        public T Data { get; set; }
    }
}
