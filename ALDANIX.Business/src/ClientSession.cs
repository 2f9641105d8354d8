/*
 * Tracks one signed-in user's session: an uppercase GUID identifier, start time, keep-alive
 * bookkeeping and a transaction timestamp. Client keep-alives reset a counter whose setter also
 * refreshes LastKeepAlive. Ping counts calls and, on every sixth call, consults PopService,
 * reporting false only when that check fails.
 */
using System;

namespace ALDANIX.Business
{
    public class ClientSession
    {
        DateTime _lastTranactionStamp;

        public ClientSession(UserInfo user)
        {
            User = user;
            SessionId = Guid.NewGuid().ToString().ToUpper();
            // Both timestamps use local time, so SessionStartedString formats a local value.
            LastKeepAlive = DateTime.Now;
            SessionStarted = DateTime.Now;
        }

        public string SessionId { get; private set; }
        public DateTime LastKeepAlive { get; set; }
        public UserInfo User { get; private set; }
        /// <summary>
        /// On the first read with no value assigned (DateTime default), the getter stores the
        /// current time, so later reads return that same stamp until it is set.
        /// </summary>
        public DateTime LastTranactionStamp { get {
                if(_lastTranactionStamp == default)
                    _lastTranactionStamp = DateTime.Now;

                return _lastTranactionStamp;
            }
            set { _lastTranactionStamp = value; }
        }

        /// <summary>
        /// Resetting the counter goes through its setter, which also moves LastKeepAlive to now.
        /// </summary>
        public bool KeepAliveReceivedFromClient()
        {
            KeepAliveCounter = 0;
            return true;
        }

        int _keepAlive;
        public int KeepAliveCounter
        {
            get { return _keepAlive; }
            set
            {
                _keepAlive = value;
                LastKeepAlive = DateTime.Now;
            }
        }

        int _pingCounter;
        /// <summary>
        /// Example: calls one to five just increment; the sixth makes the counter 6, resets it to 0
        /// and runs PopService.
        /// </summary>
        public bool Ping()
        {
            _pingCounter++;
            //we will now test if the proxy service is alive.
            if (_pingCounter > 5)
            {
                _pingCounter = 0;
                var popServiceIsUp = PopService();
                if (!popServiceIsUp)
                    return false;
            }
            return true;
        }
        
        /// <summary>
        /// These read through User, which the constructor stores without a null check.
        /// </summary>
        public string UserName { get { return User.UserName; } }
        public string FullName { get { return User.FullName; } }
        public DateTime SessionStarted { get; private set; }
        public string SessionStartedString { get { return SessionStarted.ToLocalTime().ToString(); } }


        private bool PopService()
        {
            try
            {
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                //the proxy is down - lets return false so that the client knows that he should logout
                return false;
            }
        }
    }


}
