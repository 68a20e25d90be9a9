using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Serilog;
using BelleVan.Database.Context;

namespace BelleVan.Crontimer
{
    /// <summary>
    /// The matching events' registrations (VanGuard _GameServerMatchingRegisterParticipants), which
    /// hold participants by character name.
    /// </summary>
    internal static class MatchingRegistrations
    {
        /// <summary>
        /// Removes every registration of the user's characters, whatever the event type, since a
        /// user who went offline can take part in no match. Errors are logged, not thrown, so the
        /// caller's remaining cleanup still runs.
        /// </summary>
        public static async Task RemoveUser(int userJID)
        {
            try
            {
                // The shard maps the account to its characters; registrations carry only names.
                using var shard = new SILKROAD_R_SHARD();
                var charNames = await (from u in shard.Users
                                       join c in shard.Chars on u.CharId equals c.CharId
                                       where u.UserJid == userJID
                                       select c.CharName16).ToListAsync();

                if (!charNames.Any())
                    return;

                using var ctx = new VanGuard();
                await ctx.GameServerMatchingRegisterParticipants.Where(x => charNames.Contains(x.CharName)).ExecuteDeleteAsync();
            }
            catch (Exception ex)
            {
                Log.Error(ex.ToString());
            }
        }
    }
}
