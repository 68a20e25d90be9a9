/*
 * Per-user verification state: UserName and PhoneNumber text, a MessageSentCount with the
 * LastMessageSent time, and an IsVerified flag.
 */
using System;

namespace Vanguard_GUI.Database.VanGuard
{
    public class GatewayOTPVerificationUsers
    {
        public GatewayOTPVerificationUsers()
        {

        }

        public int ID { get; set; }
        public string UserName { get; set; } = null;
        public string PhoneNumber { get; set; } = null;
        public int MessageSentCount { get; set; }
        public DateTime LastMessageSent { get; set; }
        public bool IsVerified { get; set; }
    }
}
