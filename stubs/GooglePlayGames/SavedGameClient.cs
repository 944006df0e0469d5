// Stand-in for Google Play Games saved games: kept in memory by name, as the server keeps them,
// and opened only for a signed-in player. Answers come at once.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GooglePlayGames
{
    public enum SavedGameRequestStatus
    {
        Success,
        AuthenticationError
    }

    /// <summary>
    /// An opened saved game.
    /// </summary>
    public class SavedGameMetadata
    {
        public string Filename { get; internal set; }
    }

    public class SavedGameClient
    {
        // Static, so the saved games outlive a scene load, as on the server.
        private static readonly Dictionary<string, byte[]> games = new Dictionary<string, byte[]>();

        /// <summary>
        /// Deletes every saved game.
        /// </summary>
        public static void ClearAll()
        {
            games.Clear();
        }

        /// <summary>
        /// Refused unless Social.localUser is signed in.
        /// </summary>
        public void Open(string filename, Action<SavedGameRequestStatus, SavedGameMetadata> callback)
        {
            if (Social.localUser.authenticated)
            {
                callback(SavedGameRequestStatus.Success, new SavedGameMetadata { Filename = filename });
            }
            else
            {
                callback(SavedGameRequestStatus.AuthenticationError, null);
            }
        }

        /// <summary>
        /// A saved game that was never written holds no bytes.
        /// </summary>
        public void ReadBinaryData(SavedGameMetadata game, Action<SavedGameRequestStatus, byte[]> callback)
        {
            games.TryGetValue(game.Filename, out byte[] data);
            callback(SavedGameRequestStatus.Success, data ?? new byte[0]);
        }

        public void CommitUpdate(SavedGameMetadata game, byte[] data)
        {
            games[game.Filename] = data;
        }
    }
}
