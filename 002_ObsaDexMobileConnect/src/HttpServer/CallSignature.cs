using System;

namespace ObsaDex.MobileConnect.HttpServer
{
    /// <summary>
    /// A call is valid when its timestamp, in Unix seconds, is within five minutes of this clock
    /// and its signature is a known pairing identifier.
    /// </summary>
    public class CallSignature : ICallSignature
    {
        private static readonly TimeSpan _maximumClockDifference = TimeSpan.FromMinutes(5);

        public bool IsValid(string signature, string requestTimestamp)
        {
            if (!long.TryParse(requestTimestamp, out var seconds))
            {
                return false;
            }

            var difference = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - seconds;
            return Math.Abs(difference) <= _maximumClockDifference.TotalSeconds &&
                   GlobalDependencyResolver.Instance.Resolve<IIdentifierRepository>().Verify(signature);
        }
    }
}
