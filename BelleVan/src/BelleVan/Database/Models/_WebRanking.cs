/*
 * Holds one record's values (an ID, a type code, a character model id, its name and points) with
 * no logic.
 */
using System;

namespace BelleVan.Database.Models
{
    public class _WebRanking
    {
        public int ID { get; set; }
        public int Type { get; set; }
        public int CharacterModelId { get; set; }
        /// <summary>
        /// The name starts as null, not empty, so readers must handle a missing name.
        /// </summary>
        public string CharName { get; set; } = null;
        public int Points { get; set; }

        public _WebRanking()
        {

        }
    }
}
