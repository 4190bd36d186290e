/*
 * Runs LoginHandler in-process against an HttpContext whose response writes into a StringWriter,
 * then parses the JSON written there. Parallel test runs are turned off because the tests change
 * the static DataSource members.
 */
using System.IO;
using System.Linq;
using System.Web;
using Newtonsoft.Json.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WebApplication1
{
    public class LoginHandlerTests
    {
        private static JObject Login()
        {
            StringWriter writer = new StringWriter();
            HttpContext context = new HttpContext(new HttpRequest("", "http://localhost/LoginHandler.ashx", ""), new HttpResponse(writer));
            new LoginHandler().ProcessRequest(context);
            return JObject.Parse(writer.ToString());
        }

        [Fact]
        public void LoginHandsOutFreeMembersUntilAllAreTaken()
        {
            DataSource.Members.ForEach(m => m.IsLogin = false);

            JObject first = Login();
            JObject second = Login();

            Assert.Equal("用户甲", (string)first["SelfMember"]["Name"]);
            Assert.Equal("用户乙", (string)second["SelfMember"]["Name"]);
            // OnlineMembers lists both logged-in members in the order they logged in.
            Assert.Equal(new[] { "用户甲", "用户乙" }, second["OnlineMembers"].Select(m => (string)m["Name"]));

            Login();
            Login();
            // After four logins in this test no free member is left, so the fifth answer carries a
            // JSON null SelfMember.
            Assert.Equal(JTokenType.Null, Login()["SelfMember"].Type);
        }
    }
}
