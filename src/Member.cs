/*
 * Plain record for one chat user, whose IsLogin and LastActiveTime track presence.
 */
using System;
using System.Web;

namespace WebApplication1
{
    /// <summary>
    /// 描述用户的对象
    /// </summary>
    public class Member
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public DateTime LastActiveTime { get; set; }

        public bool IsLogin { get; set; }
    }
}
