/*
 * Keeps a shared in-memory roster of four members, built once by the static constructor, and hands
 * out logins from it: GetNewUser marks the first member not yet logged in and returns it.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace WebApplication1
{
    public class DataSource
    {
        private static List<Member> _members;

        public static List<Member> Members
        {
            get { return _members; }
        }

        static DataSource()
        {
            _members = new List<Member>();
            _members.Add(new Member() { Id = new Guid("50B4DC09-F778-46B5-809D-C2024B647DDC"), Name = "用户甲" });
            _members.Add(new Member() { Id = new Guid("33D8FB47-B82B-4FAD-B7C1-41E00C33961B"), Name = "用户乙" });
            _members.Add(new Member() { Id = new Guid("728F6AD8-F3AD-465E-890E-F14C426ADCB5"), Name = "用户丙" });
            _members.Add(new Member() { Id = new Guid("C2BFCFE6-6C08-4C9E-9932-ED647F8103F5"), Name = "用户丁" });
        }

        public static Member GetNewUser()
        {
            // The lock makes the find-and-mark one step across concurrent GetNewUser calls, so two
            // callers never receive the same member.
            lock (_members)
            {
                foreach (Member m in _members)
                {
                    if (!m.IsLogin)
                    {
                        m.IsLogin = true;
                        return m;
                    }
                }
            }
            // Null once every member is already logged in.
            return null;
        }
    }
}
