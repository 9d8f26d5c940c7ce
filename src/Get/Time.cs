using System;

namespace Get
{
    public static class Time
    {
        static readonly DateTime year2000 = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Milliseconds since 2000-01-01 00:00 UTC, plus offset milliseconds.
        /// </summary>
        public static double GetTimeSince2000inMiliSeconds(int offset)
        {
            return (DateTime.UtcNow - year2000).TotalMilliseconds + offset;
        }

        /// <summary>
        /// Calls the action once, delaySeconds of game time after Invoke. The owner must call Update every frame.
        /// </summary>
        public class DelayFunction
        {
            readonly Action action;
            bool isRunning;
            float timeLeft;

            public DelayFunction(Action action)
            {
                this.action = action;
            }

            /// <summary>
            /// (Re)starts the timer; a pending call is replaced, not doubled.
            /// </summary>
            public void Invoke(float delaySeconds)
            {
                isRunning = true;
                timeLeft = delaySeconds;
            }

            public void Stop()
            {
                isRunning = false;
            }

            public void Update()
            {
                if (!isRunning) return;

                timeLeft -= UnityEngine.Time.deltaTime;
                if (timeLeft <= 0)
                {
                    isRunning = false;
                    action();
                }
            }
        }
    }
}
