/*
 * Row that pairs a nullable Type code with nullable Data text.
 */
using System;


namespace Database.VanGuard
{
    public  class GameServerBanDatum
    {
        public GameServerBanDatum()
        {

        }

        public int Id { get; set; }

        public int? Type { get; set; }

        public string? Data { get; set; }
    }
}
