/*
 * Coordinates long-polling chat, with at most one parked request per member in _asyncResults,
 * keyed by member id. Active expires idle members and then parks a poll. SendMessage completes the
 * receiver's parked poll with the message and also releases the sender's parked poll with empty
 * content. It then completes the sending request itself. All dictionary access happens under
 * _lockObject.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace WebApplication1
{
    public class MessageCenter
    {
        private static object _lockObject = new object();
        private static Dictionary<Guid, MessageAsyncResult> _asyncResults=new Dictionary<Guid, MessageAsyncResult>();

        private MessageCenter()
        {
        }

        public static List<Member> GetOnlineMember()
        {
            return DataSource.Members.FindAll(m => m.IsLogin);
        }

        //检查在线用户最后活跃时间 如果超时，改变IsLogin属性并从当前异步请求对象队列中移除
        private static void CheckOnlineMember(int inActiveMinute)
        {
            lock (_lockObject)
            {
                // Expired ids are collected first and removed afterwards, because removing keys
                // while enumerating the dictionary would throw.
                List<Guid> guidList = new List<Guid>();
                foreach (Guid id in _asyncResults.Keys)
                {
                    // With inActiveMinute 20, a member last active at 10:00 expires once the clock
                    // passes 10:20.
                    if (DataSource.Members.Find(m => m.Id == id).LastActiveTime.AddMinutes(inActiveMinute) < DateTime.Now)
                    {
                        guidList.Add(id);
                    }
                }
                foreach (Guid id in guidList)
                {
                    DataSource.Members.Find(m => m.Id == id).IsLogin = false;
                    _asyncResults.Remove(id);
                }
            }
        }

        //接收异步请求并绑定修改用户登陆状态
        public static void Active(Guid id, MessageAsyncResult result)
        {
            lock (_lockObject)
            {
                // CheckOnlineMember takes the same lock again, which Monitor allows on the same
                // thread.
                CheckOnlineMember(20);
                DataSource.Members.Find(m => m.Id == id).LastActiveTime = DateTime.Now;
                DataSource.Members.Find(m => m.Id == id).IsLogin = true;
                // Indexer assignment replaces any earlier parked request for this id rather than
                // throwing on a duplicate key.
                _asyncResults[id] = result;
            }
        }

        //发送消息并绑定修改用户登陆状态
        public static void SendMessage(Guid senderId, Guid receiverId, string message, MessageAsyncResult result)
        {
            lock (_lockObject)
            {
                DataSource.Members.Find(m => m.Id == senderId).LastActiveTime = DateTime.Now;
                DataSource.Members.Find(m => m.Id == senderId).IsLogin = true;
                if (_asyncResults.Keys.Contains(receiverId))
                {
                    _asyncResults[receiverId].SendMessage(DataSource.Members.Find(m => m.Id == senderId), message);
                    _asyncResults.Remove(receiverId);
                    if (_asyncResults.Keys.Contains(senderId))
                    {
                        _asyncResults[senderId].SendMessage(DataSource.Members.Find(m => m.Id == senderId), string.Empty);
                        _asyncResults.Remove(senderId);
                    }
                }
                // The sending request is completed with empty content, so its response carries
                // only the sender and the online list.
                result.SendMessage(DataSource.Members.Find(m => m.Id == senderId), string.Empty);
            }
        }
    }
}
