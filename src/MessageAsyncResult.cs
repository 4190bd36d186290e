/*
 * Represents one HTTP request held open until a message arrives. The handler creates it and
 * MessageCenter stores it. SendMessage then fills in the sender and content, marks the request
 * complete and invokes the ASP.NET callback, which leads to EndProcessRequest writing the
 * response.
 */
using System;
using System.Web;

namespace WebApplication1
{
    //异步请求自定义的接口类
    public class MessageAsyncResult : IAsyncResult
    {
        //创建异步请求的回调方法
        private AsyncCallback _asyncCallback;

        //异步请求是否完成
        private bool _isComplete = false;

        //异步请求的状态对象，宿主用它结束异步请求
        private object _asyncState;

        //异步请求处理的数据对象
        public Member Sender { get; private set; }

        //异步连接上下文，用于结束异步请求
        public HttpContext HttpContext { get; set; }

        //异步请求发送的消息体内容
        public String Content { get; set; }

        public MessageAsyncResult(HttpContext context, AsyncCallback asyncCallback, object extraData)
        {
            this.HttpContext = context;
            this._asyncCallback = asyncCallback;
            this._asyncState = extraData;
        }

        //绑定处理的数据内容 消息体内容和异步请求完成状态
        public void SendMessage(Member sender, string content)
        {
            // Sender and Content are set before _isComplete and the callback, because the
            // callback's path reads them to build the reply.
            this.Sender = sender;
            this.Content = content;
            this._isComplete = true;
            if (_asyncCallback != null)
            {
                _asyncCallback(this);
            }
        }

        #region IAsyncResult 成员

        public object AsyncState
        {
            get { return _asyncState; }
        }

        public System.Threading.WaitHandle AsyncWaitHandle
        {
            // No wait handle is offered; completion is signalled only through the callback.
            get { return null; }
        }

        public bool CompletedSynchronously
        {
            get { return false; }
        }

        public bool IsCompleted
        {
            get { return _isComplete; }
        }

        #endregion
    }
}
