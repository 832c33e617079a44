/*
 * Tracks a session against a wall-clock deadline. A start marks it active, ExtendSession pushes
 * the deadline SessionDuration ahead, and a one-second polling loop waits until the deadline
 * passes, then raises OnSessionExpired. Start, end and duration calls act on the static Instance
 * rather than on the receiving object, so Instance must be set first. The static
 * carouselCancellation flag is cleared on start and set on end, on handled expiry, or when the
 * timer starts inactive.
 */
using System;
using System.Threading.Tasks;

namespace BraroFen.DroidNORLERA
{
    public sealed class SessionManager : MySessionManager
    {        
        public TimeSpan SessionDuration;  // Session duration
        private DateTime sessionExpirationTime;

       
        public static SessionManager Instance { get; set; }

        public SessionManager() {}

        // Event to notify session expiration
        public EventHandler OnSessionExpired { get; set; }

        // Check if session is active
        public bool IsSessionActive { get; private set; }

        public static bool carouselCancellation { get; set; }

        // Start tracking session
        public async Task StartTrackSessionAsync()
        {            
            Instance.IsSessionActive = true;
            carouselCancellation = false;
            Instance.ExtendSession();
            await Instance.StartSessionTimerAsync();
        }

        /// <summary>
        /// Only stores the duration; it takes effect at the next ExtendSession or start.
        /// </summary>
        public void setSessionTimeOut(TimeSpan sessionDur)
        {
            Instance.SessionDuration = sessionDur;
        }
        /// <summary>
        /// Returns the static flag, which is true after an end or expiry and false after a start.
        /// </summary>
        public bool CheckCancellationFlag()
        {
            if(carouselCancellation)
            {
                return true;
            }
            return false;
        }

        public async Task StartTrackSessionAsync(TimeSpan duration)
        {
            Instance.SessionDuration = duration;
            Instance.IsSessionActive = true;
            carouselCancellation = false;
            Instance.ExtendSession();
            await Instance.StartSessionTimerAsync();            
        }

        public async Task StartTrackSessionAsync(TimeSpan duration, EventHandler eventt)
        {

            Instance.SessionDuration = duration;
            Instance.OnSessionExpired = eventt;
            Instance.IsSessionActive = true;
            carouselCancellation = false;
            Instance.ExtendSession();
            await Instance.StartSessionTimerAsync();
        }


        // End tracking session
        public void EndTrackSession()
        {
            Instance.IsSessionActive = false;
            carouselCancellation = true;
            // The file-time epoch lies long in the past, so a running polling loop exits on its
            // next check without raising the event, because the session is already inactive.
            Instance.sessionExpirationTime = DateTime.FromFileTimeUtc(0);
        }

        // Extend the session duration (call this on app activity)
        public void ExtendSession()
        {
            if (!IsSessionActive)
                return;

            // For example, a five-minute duration moves the deadline to five minutes after this
            // call. While the session is inactive, the deadline is left unchanged.
            sessionExpirationTime = DateTime.Now.Add(SessionDuration);
        }

        // Start the background task to monitor session expiration
        private async Task StartSessionTimerAsync()
        {
            if (!IsSessionActive)
            {
                carouselCancellation = true;
                return;
            }

            // Expiry is noticed up to about a second late, and each ExtendSession during the wait
            // moves the target further out.
            while (DateTime.Now < sessionExpirationTime)
            {
                // Check periodically if the session is expired (every second)
                await Task.Delay(1000);
            }

            // If session has expired, set the status to inactive and notify
            if (IsSessionActive && OnSessionExpired != null)
            {
                // If no handler is set, none of this runs and the session stays marked active
                // after the deadline.
                IsSessionActive = false;
                carouselCancellation = true;
                // The handler receives null as its event args.
                OnSessionExpired.Invoke(this, null);
            }
        }       
    }
}
