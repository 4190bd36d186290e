/*
 * Serves chat polling and sending as one async handler. Without receiverId, the request is parked
 * as a poll through Active; with one, the message is routed through SendMessage. Either way the
 * MessageAsyncResult is returned, and EndProcessRequest later writes the sender, content and
 * online members as JSON.
 */
using System;
using System.Web;
using Newtonsoft.Json;

namespace WebApplication1
{
    public class SendHandler : IHttpAsyncHandler
    {
        public IAsyncResult BeginProcessRequest(HttpContext context, AsyncCallback cb, object extraData)
        {
            //在这里制造了一个 延迟返回 
            //保存异步请求到MessageAsyncResult
            MessageAsyncResult m = new MessageAsyncResult(context, cb, extraData);
            //如果reciverid为空，说明异步请求是在做聊天窗口初始化   为异步回应添加sender id
            if (string.IsNullOrEmpty(context.Request.Params["receiverId"]))
            {
                // new Guid throws on a missing or malformed senderId, failing the request before
                // anything is parked.
                MessageCenter.Active(new Guid(context.Request.Params["senderId"]), m);
            }
            else
            { //如果reciverid不为空 则是发送信息的异步请求 为异步回应添加 sender id 和content
                MessageCenter.SendMessage(new Guid(context.Request.Params["senderId"]), new Guid(context.Request.Params["receiverId"]), context.Request.Params["content"], m);
            }
            return m;
        }

        public void EndProcessRequest(IAsyncResult result)
        {
            // Runs after the callback invoked from MessageAsyncResult.SendMessage, so Sender and
            // Content are already set.
            MessageAsyncResult m = result as MessageAsyncResult;
            m.HttpContext.Response.ContentType = "application/json";
            m.HttpContext.Response.Write(JsonConvert.SerializeObject(new
            {
                Sender = m.Sender,
                Content = m.Content,
                OnlineMembers = MessageCenter.GetOnlineMember()
            }));
        }

        public bool IsReusable
        {
            get { return false; }
        }

        public void ProcessRequest(HttpContext context)
        {
          
        }
    }
}
