using System;

namespace AdventureLib
{
    /// <summary>
    /// An NPC that plays arcade cabinets and posts scores under its initials.
    /// </summary>
    public interface IArcadePlayer
    {
        /// <summary>
        /// Initials put in the hi-score table; null or empty posts no score.
        /// </summary>
        string Initials { get; }

        /// <summary>
        /// The cabinet type this player plays best on.
        /// </summary>
        Type FavoriteCabinetType { get; }

        /// <summary>
        /// Reacts to getting a score into the table.
        /// </summary>
        void Exclaim();
    }
}
