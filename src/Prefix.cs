/*
 * Splits an IRC message prefix, given without its leading ':', into nickname, user and host; parts
 * the text lacks stay null.
 */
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
        
        public Prefix(string prefix)
        {
            // "nick!user@host" fills all three parts; text without '@' is only a nickname, and two
            // or more '@' leave every field null.
            string[] atParts = prefix.Split('@');
            if (atParts.Length == 2)
            {
                string[] nickAndUser = atParts[0].Split('!');
                mNickname = nickAndUser[0];
                if (nickAndUser.Length == 2)
                {
                    mUser = nickAndUser[1];
                }
                mHost = atParts[1];
            }
            else if (atParts.Length == 1)
            {
                mNickname = atParts[0];
            }
        }
    }
}
