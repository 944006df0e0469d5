/*
 * Holds the gameplay event-type strings for game and mode starts, tile matching, turns, boosters,
 * level changes and losing. Every value in this set is distinct, so listeners can switch on the
 * type alone.
 */
namespace EventSystem
{
    public class GameplayEvents
    {
        public const string START_TUTORIAL = "StartTutorial";

        public const string START_GAME = "StartGame";

        /// <summary>
        /// One start type for each mode: time, turn and Dzen.
        /// </summary>
        public const string START_TIME_MOD = "StartTimeMod";

        public const string START_TURN_MOD = "StartTurnMod";

        public const string START_DZEN_MOD = "StartDzenMod";

        public const string STOP_GAME = "StopGame";

        public const string TILE_MATCHED = "TileMatched";

        /// <summary>
        /// Its value differs from LEVEL_ENCREASED's, so a listener for one never receives the
        /// other.
        /// </summary>
        public const string INCREASE_LEVEL = "IncreaseLevel";

        public const string CREATE_UNMOVEABLE_TILE = "CreateUnmoveableTile";

        public const string END_TURN = "EndTurn";

        /// <summary>
        /// USE_BUSTER, CENCEL_USE_BUSTER and BUSTER_USED carry three different values.
        /// </summary>
        public const string USE_BUSTER = "UseBuster";

        public const string CENCEL_USE_BUSTER = "CenselUseBuster";

        public const string BUSTER_USED = "BusterUsed";

        public const string SWAP_TILE = "SwapTile";

        public const string EXPLOSIVE_BUSTER = "ExposiveBuster";

        public const string SHUFFLE_BUSTER = "ShuffleBuster";

        public const string LOSE = "Lose";

        public const string LEVEL_ENCREASED = "LevelEncreased";

        /// <summary>
        /// One type per match size: 3, 4 and 5 tiles, with a single type covering 6 or more.
        /// </summary>
        public const string MATCHED_3_TILES = "Matched3Tiles";
        public const string MATCHED_4_TILES = "Matched4Tiles";
        public const string MATCHED_5_TILES = "Matched5Tiles";
        public const string MATCHED_6_OR_MORE_TILES = "Matched6OrMoreTiles";
    }
}
