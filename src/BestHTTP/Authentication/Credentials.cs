/*
 * Holds an authentication type, user name and password as read-only values fixed at construction.
 */
using System;

namespace BestHTTP.Authentication
{
    /// <summary>
    /// User credentials for authentication.
    /// </summary>
    public sealed class Credentials
    {
        /// <summary>
        /// The two-argument form passes AuthenticationTypes.Unknown as the type to the full
        /// constructor.
        /// </summary>
        public Credentials(string userName, string password)
            : this(AuthenticationTypes.Unknown, userName, password)
        {}

        public Credentials(AuthenticationTypes type, string userName, string password)
        {
            this.Type = type;
            this.UserName = userName;
            this.Password = password;
        }

        public AuthenticationTypes Type { get; private set; }
        public string UserName { get; private set; }
        public string Password { get; private set; }
    }
}
