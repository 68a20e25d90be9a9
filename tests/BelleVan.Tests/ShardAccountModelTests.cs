/*
 * Builds the shard and account EF Core models and uses ToQueryString to check that the LINQ the
 * jobs use translates to the table and column names their raw SQL expects. The constructor sets
 * both static connection strings for the contexts each test creates.
 */
using BelleVan.Database;
using BelleVan.Database.Context;
using Microsoft.EntityFrameworkCore;
using Xunit;

namespace BelleVan.Tests
{
    /// <summary>
    /// Builds the SILKROAD_R_SHARD and SILKROAD_R_ACCOUNT models and translates the jobs' queries
    /// with no server: nothing here opens a connection.
    /// </summary>
    [Collection("static")]
    public class ShardAccountModelTests
    {
        public ShardAccountModelTests()
        {
            DatabaseManager.SroVtShardConnectionString = "data source=localhost;initial catalog=SILKROAD_R_SHARD;";
            DatabaseManager.SroVtAccountConnectionString = "data source=localhost;initial catalog=SILKROAD_R_ACCOUNT;";
        }

        [Fact]
        public void Models_build_with_a_key_and_a_game_table_for_every_entity()
        {
            using var shard = new SILKROAD_R_SHARD();
            using var account = new SILKROAD_R_ACCOUNT();
            var entities = shard.Model.GetEntityTypes().Concat(account.Model.GetEntityTypes()).ToList();

            Assert.All(entities, e => Assert.True(e.FindPrimaryKey() != null, e.Name));
            // Every entity's table name must start with an underscore or TB_, the prefixes of the
            // game's tables.
            Assert.All(entities, e => Assert.Matches("^(_|TB_)", e.GetTableName()));
        }

        [Fact]
        public void Job_queries_name_the_tables_and_columns_the_raw_sql_names()
        {
            using var shard = new SILKROAD_R_SHARD();
            using var account = new SILKROAD_R_ACCOUNT();
            string name = "Stall01";
            int charId = 7, refItemId = 62;

            // Utility.GetUserCharIDByName
            var chars = shard.Chars.Where(x => x.CharName16 == name).ToQueryString();
            Assert.Contains("FROM [_Char]", chars);
            Assert.Contains("[CharID]", chars);

            // PlayerUtils.GetItemSlotAndDataByRefItemID
            var slot = (from inv in shard.Inventories
                        join item in shard.Items on inv.ItemId equals item.Id64
                        where item.RefItemId == refItemId && inv.CharId == charId
                        select new { inv.Slot, item.Data }).ToQueryString();
            Assert.Contains("FROM [_Inventory]", slot);
            // EF Core aliases a table by the lowercased first letter of its name and numbers any
            // repeats. So _Inventory becomes [_] and the joined _Items becomes [_0].
            Assert.Contains("INNER JOIN [_Items] AS [_0] ON [_].[ItemID] = [_0].[ID64]", slot);
            Assert.Contains("[_0].[RefItemID] = @refItemId", slot);

            // StallManager.CreateAccount and UserLoginHandler
            Assert.Contains("FROM [_SecondaryPassword] AS [_]\nWHERE [_].[UserJID] = @charId",
                account.SecondaryPasswords.Where(x => x.UserJid == charId).ToQueryString().Replace("\r", ""));
            var login = account.TbUsers.Where(x => x.StrUserId == name && x.Password == name).ToQueryString();
            Assert.Contains("FROM [TB_User]", login);
            // Both comparisons reuse the single @name parameter because the query captures the
            // same variable for the user id and the password. The password column is spelled in
            // lowercase.
            Assert.Contains("[t].[StrUserID] = @name AND [t].[password] = @name", login);

            // WebActions.GetGuildDetail: members, fortresses and crest come with the guild
            var guild = shard.Guilds.Include(g => g.GuildMembers).Include(g => g.SiegeFortresses).Include(g => g.GuildCrest)
                .Where(g => g.Name == name).ToQueryString();
            // The crest join gets [_0], ahead of the two collection joins (members [_1],
            // fortresses [_2]), even though the crest is included last.
            Assert.Contains("LEFT JOIN [_GuildCrest] AS [_0] ON [_].[ID] = [_0].[GuildID]", guild);
            Assert.Contains("LEFT JOIN [_GuildMember] AS [_1] ON [_].[ID] = [_1].[GuildID]", guild);
            Assert.Contains("LEFT JOIN [_SiegeFortress] AS [_2] ON [_].[ID] = [_2].[GuildID]", guild);

            // WebActions.GetCharacters: the account's characters through _User
            var user = shard.Set<global::Database.SILKROAD_R_SHARD.User>().Where(u => u.UserJid == charId).Select(u => u.CharId).ToQueryString();
            Assert.Contains("SELECT [_].[CharID]\nFROM [_User] AS [_]\nWHERE [_].[UserJID] = @charId", user.Replace("\r", ""));
        }
    }
}
