/*
 * Answers a login with JSON: a freshly claimed member (null when none is free) and the list of
 * online members.
 */
using System.Web;
using  Newtonsoft.Json;

namespace WebApplication1
{
    public class LoginHandler : IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "application/json";
            // SelfMember is evaluated before OnlineMembers, so the online list already includes
            // the member just claimed.
            context.Response.Write(JsonConvert.SerializeObject(new
            {
                SelfMember =DataSource.GetNewUser(),
                OnlineMembers = MessageCenter.GetOnlineMember()
            }));
        }

        public bool IsReusable
        {
            get { return false; }
        }
    }
}
