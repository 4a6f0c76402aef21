using System;

namespace calriTia.leIRC
{
    public class Prefix
    {
        private string mNickname;
        private string mUser;
        private string mHost;

        public string Nickname
        {
            get { return mNickname; }
        }
        
        public string User
        {
            get { return mUser; }
        }
        
        public string Host
        {
            get { return mHost; }
        }
        
        /// <summary>
        /// Splits "nick!user@host" on '@' then '!'. A prefix with no '@' is taken whole as the
        /// nickname, and more than one '@' leaves all three fields null.
        /// </summary>
        public Prefix(string prefix)
        {
            string[] tmp = prefix.Split('@');
            if (tmp.Length == 2)
            {
                string[] tmp2 = tmp[0].Split('!');
                mNickname = tmp2[0];
                if (tmp2.Length == 2)
                {
                    mUser = tmp2[1];
                }
                mHost = tmp[1];
            }
            else if (tmp.Length == 1)
            {
                mNickname = tmp[0];
            }
        }
    }
}
