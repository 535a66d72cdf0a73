/*
 * Answers a CA client at the root path. POST validates the request, parses the body into a
 * TBFileCAQuery, lets the area's WebNetBiz handle it and sends the query back as JSON. GET reports
 * the current CAType with a timestamp. OPTIONS returns CORS headers for preflight requests.
 * Exceptions on POST and GET are caught, and their message is passed to GenResponse in place of
 * data.
 */
using System;
using Nancy;
using AlvorioCaDotNet.TBFile;
using Newtonsoft.Json;
using TorveRex.Bizlogic.global;

namespace TorveRex.Bizlogic.Common
{
    public class IwebNetModule : NancyModule
    {
        public IwebNetModule()
        {
            Post<Response>("/", p =>
            {
                try
                {
                    WebNetBiz.IsVaildateRequest(this.Request);
                    string _input = WebNetBiz.ParseInput(this.Request.Body);
                    TBFileCAQuery _query = null;
                    _query = JsonConvert.DeserializeObject<TBFileCAQuery>(_input);
                    // The handler type is resolved by name from the configured SoftWareArea, so
                    // each area supplies its own. For example, area "X" loads
                    // "TorveRex.Bizlogic.X.WebNetBiz".
                    var _biz = TBContext.Instance.GetExtType<WebNetBiz>("TorveRex.Bizlogic." + global.BasicDB.Instance.SoftWareArea + ".WebNetBiz", null);

                    _biz.HandleRequest(_query);
                    // The same query object is serialized after HandleRequest, so whatever the
                    // handler filled into it is what the client receives.
                    return WebNetBiz.GenResponse(JsonConvert.SerializeObject(_query));
                }
                catch (Exception ex)
                {
                    return WebNetBiz.GenResponse(ex.Message);
                }
            });

            #region 请求最新的ca数据 

            Get<Nancy.Response>("/", p =>
            {
                try
                {
                    WebNetBiz.IsVaildateRequest(this.Request);
                    return WebNetBiz.GenResponse("{\"CAType\":\"" + iWebContext.Instance.Cabase.CAType().ToString() + "\",\"t\":\"" + DateTime.Now.ToString() + "\"}");
                }
                catch (Exception ex)
                {
                    return WebNetBiz.GenResponse(ex.Message);
                }
            });

            #endregion 请求最新的ca数据


            Options<Nancy.Response>("/", p =>
            {
                var response = new Nancy.Response();
                response.Headers.Add("Access-Control-Allow-Origin", "*");
                response.Headers.Add("Access-Control-Allow-Methods", "POST, GET, OPTIONS");
                response.Headers.Add("Access-Control-Max-Age", "3600");
                response.Headers.Add("Access-Control-Allow-Headers", "Origin, X-Requested-With, Content-Type, Accept, Authorization, FOO");
                response.Headers.Add("Content-Type", "application/json");
                response.StatusCode= Nancy.HttpStatusCode.OK;
                return response;
            });
        }
    }
}
