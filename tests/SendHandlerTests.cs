/*
 * Drives SendHandler's asynchronous requests in-process and checks how waits and sends pair up
 * through MessageCenter and DataSource. A request with no receiver waits, and one with receiverId
 * and content sends. Begin returns the response writer, which stays empty while that request is
 * still pending, so each test reads it afterwards.
 */
using System;
using System.IO;
using System.Web;
using Newtonsoft.Json.Linq;
using Xunit;

namespace WebApplication1
{
    public class SendHandlerTests
    {
        //像宿主一样调用 SendHandler：把处理程序作为 extraData 交出，回调里由 AsyncState 结束请求
        private static StringWriter Begin(string query)
        {
            StringWriter writer = new StringWriter();
            HttpContext context = new HttpContext(new HttpRequest("", "http://localhost/SendHandler.ashx", query), new HttpResponse(writer));
            SendHandler handler = new SendHandler();
            handler.BeginProcessRequest(context, ar => ((IHttpAsyncHandler)ar.AsyncState).EndProcessRequest(ar), handler);
            return writer;
        }

        private static JObject Answer(StringWriter writer)
        {
            return JObject.Parse(writer.ToString());
        }

        [Fact]
        public void SentTextReachesTheWaitingReceiver()
        {
            Member a = DataSource.Members[0];
            Member b = DataSource.Members[1];
            StringWriter waitA = Begin("senderId=" + a.Id);
            StringWriter waitB = Begin("senderId=" + b.Id + "&receiverId=&content=");
            Assert.Equal("", waitA.ToString());

            // The Chinese text is URL-encoded so it survives the query string, and the send itself
            // is answered with empty Content.
            StringWriter send = Begin("senderId=" + b.Id + "&receiverId=" + a.Id + "&content=" + HttpUtility.UrlEncode("你好"));

            Assert.Equal("你好", (string)Answer(waitA)["Content"]);
            Assert.Equal(b.Id, (Guid)Answer(waitA)["Sender"]["Id"]);
            Assert.Equal("", (string)Answer(waitB)["Content"]);
            Assert.Equal("", (string)Answer(send)["Content"]);
        }

        [Fact]
        public void EverySendIsAnsweredAndEachWaitOnceWhoeverWaits()
        {
            Member a = DataSource.Members[0];
            Member c = DataSource.Members[2];
            Member d = DataSource.Members[3];
            StringWriter waitA = Begin("senderId=" + a.Id);

            // c never waits, yet its message is still delivered: a's pending wait takes the first
            // one, "hi".
            StringWriter fromIdle = Begin("senderId=" + c.Id + "&receiverId=" + a.Id + "&content=hi");
            StringWriter toIdle = Begin("senderId=" + c.Id + "&receiverId=" + d.Id + "&content=hi");
            // a's wait has already been answered once, so "again" does not reach it.
            StringWriter again = Begin("senderId=" + c.Id + "&receiverId=" + a.Id + "&content=again");
            // d was not waiting when c wrote to it, and that message is not kept, so waitD
            // receives d's own later message "me".
            StringWriter waitD = Begin("senderId=" + d.Id);
            StringWriter toSelf = Begin("senderId=" + d.Id + "&receiverId=" + d.Id + "&content=me");

            Assert.Equal("hi", (string)Answer(waitA)["Content"]);
            Assert.Equal("me", (string)Answer(waitD)["Content"]);
            foreach (StringWriter send in new[] { fromIdle, toIdle, again, toSelf })
            {
                Assert.Equal("", (string)Answer(send)["Content"]);
            }
        }

        [Fact]
        public void MemberInactiveFor20MinutesGoesOfflineAtTheNextWait()
        {
            Member x = DataSource.Members[0];
            Member y = DataSource.Members[1];
            Begin("senderId=" + x.Id);
            // This pushes x past the 20-minute inactivity limit, and the check happens when y's
            // wait arrives.
            x.LastActiveTime = DateTime.Now.AddMinutes(-21);

            Begin("senderId=" + y.Id);

            Assert.False(x.IsLogin);
            Assert.DoesNotContain(x, MessageCenter.GetOnlineMember());
            Assert.Contains(y, MessageCenter.GetOnlineMember());
            // Once x is offline, it is the free member that the next login would get.
            Assert.Same(x, DataSource.GetNewUser());
        }
    }
}
