/*
 * Talks to a score server through the base client's request/reply exchange, for one score category
 * fixed at construction. FetchScores sends a game-info request and decodes a header followed by a
 * fixed-size array of user profiles. SubmitScore and SubmitQuery send the same extended profile
 * built from a score entry and read back a name record whose major code carries the outcome. Each
 * public method clears its out values, checks the reply kind against the one it expects, and
 * otherwise hands the raw bytes to ReadFailure, which sets exactly one of server version, message
 * or error. When no bytes come back at all, every out value stays null and only a log line records
 * it.
 */
using System;
using App.Options;
using App.Pictures;
using Common;
using Tutorials;

namespace App.CameraWindows {
    #region Scores Interface

    public class ScoreClient : ScoreBaseClient {
        #region Private Variables

        /// <summary>
        /// Sent as GroupCode in every request, so all calls on one instance address the same
        /// category.
        /// </summary>
        private HighScoreTable.ScoreCategory category;

        #endregion

        /// <summary>
        /// Passes the URL on with two fixed values that the base client uses; only the category is
        /// kept here.
        /// </summary>
        public ScoreClient(string url, HighScoreTable.ScoreCategory category)
            : base(url, 2991, "ScoresEncV100") {
            this.category = category;
        }

        /// <summary>
        /// Returns the decoded profiles, or null on any failure; callers inspect serverVersion,
        /// message and error to tell which failure occurred.
        /// </summary>
        public Messages.UserProfile[]
        FetchScores(
            ushort group,
            ushort groupVersion,
            uint score,
            HighScoreTable.Range range,
            ushort round,
            out ushort? serverVersion,
            out string message,
            out string error
        ) {
            serverVersion = null;
            message = null;
            error = null;
            // Variant5 marks the request as a fetch, and only a Variant6 reply is accepted below.
            Messages.GameInfo request = new Messages.GameInfo() {
                PlatformKind = Messages.Platform2.Variant5,
                Group = group,
                GroupVersion = groupVersion,
                PlayerSlot = (byte)Platform2.GetPlatformCode(false, false, false, false),
                GroupCode = this.category,
                Score = score,
                ScoreRange = range,
                Round = round
            };
            // A null or empty reply returns null without setting any out value.
            byte[] data = this.SendRequest(request.ToBytes());
            if (data == null || data.Length == 0) {
                Log.Error("No data.");
                return null;
            }
            Serializer.ByteReader reader = new Serializer.ByteReader(data);
            Messages.TimeReply reply;
            reply = new Messages.TimeReply();
            // The header is read first from the same reader that the profile loop uses, so the
            // profiles are read from the bytes after it.
            Messages.TimeReply.Read(reader, ref reply);
            if (reply.PlatformKind != Messages.Platform2.Variant6) {
                this.ReadFailure(reply.PlatformKind, data, out serverVersion, out message, out error);
                return null;
            }
            Log.Info("Received " + reply.Timestamp.ToString() + " score(s) (" + data.Length.ToString() + " bytes).");
            // The reply's Timestamp field is used as the profile count. The product is computed in
            // long so a large uint count cannot overflow before the comparison. For example, a
            // count of 2 needs exactly header size plus two profile sizes, and any other length
            // rejects the whole reply.
            int expected = (int)(Messages.TimeReply.HeaderSize() + (long)(ulong)reply.Timestamp * (long)Messages.UserProfile.Size());
            if (expected != data.Length) {
                Log.Error("Received " + data.Length.ToString() + " not " + expected.ToString() + " bytes.");
                return null;
            }
            // Sized from the count that was just checked against the byte length.
            Messages.UserProfile[] profiles = new Messages.UserProfile[reply.Timestamp];
            for (int index = 0; (long)index < (long)(ulong)reply.Timestamp; index++) {
                profiles[index] = new Messages.UserProfile();
                // One profile that fails to read discards every profile and returns null.
                if (!Messages.UserProfile.Read(reader, ref profiles[index])) {
                    return null;
                }
            }
            // Leftover bytes are only logged; the profiles are still returned.
            if (!reader.IsAtEnd()) {
                Log.Error("BR did not finish.");
            }
            Log.Info("Read " + reply.Timestamp.ToString() + " score(s).");
            return profiles;
        }

        /// <summary>
        /// Returns true when the server answered with a result code in result. minimumScore is set
        /// only for TooLow. On false, error, message or serverVersion explains the failure.
        /// </summary>
        public bool
        SubmitScore(
            ushort session,
            ushort level,
            bool isPremium,
            uint setNumber,
            HighScoreTable.ScoreEntry entry,
            out ushort? serverVersion,
            out string message,
            out string error,
            out HighScoreTable.SubmitResult result,
            out int minimumScore
        ) {
            serverVersion = null;
            message = null;
            error = null;
            result = HighScoreTable.SubmitResult.Unset;
            minimumScore = 0;
            // The set number must match the entry's own, otherwise the call fails before any
            // request is sent.
            if (setNumber != entry.SetNumber) {
                Log.Error(string.Format("Set {0} is not the same as the scores set {1}.", setNumber, entry.SetNumber));
                error = "An internal error occurred (sn).";
                return false;
            }
            // Sent as Variant8, and only a Variant9 reply is accepted. Entry values go into
            // differently named fields: Score into Rank, Bonus into Points, Time into Wins, Extra
            // into Losses, the flags into Stat1 to Stat4 and Date into Identity.
            Messages.ExtendedUserProfile request = new Messages.ExtendedUserProfile() {
                PlatformKind = Messages.Platform2.Variant8,
                Session = session,
                IsPremium = isPremium,
                Level = level,
                PlatformCode = (byte)Platform2.GetPlatformCode(false, false, false, false),
                GroupCode = this.category,
                Seed = setNumber,
                UserId = entry.UserId,
                Rank = entry.Score,
                Points = entry.Bonus,
                Wins = entry.Time,
                Losses = entry.Extra,
                Stat1 = entry.Flag1,
                Stat2 = entry.Flag2,
                Stat3 = entry.Flag3,
                Stat4 = entry.Flag4,
                Identity = entry.Date
            };
            // The string fields are set through setters after the initializer has run.
            request.SetName(entry.Name);
            request.SetCountryCode(entry.CountryCode);
            request.SetExtra(entry.FacebookId);
            byte[] data = this.SendRequest(request.ToBytes());
            if (data == null || data.Length == 0) {
                Log.Error("No data.");
                return false;
            }
            Serializer.ByteReader reader = new Serializer.ByteReader(data);
            Messages.NameRecord reply;
            reply = new Messages.NameRecord();
            Messages.NameRecord.Read(reader, ref reply);
            if (reply.PlatformKind != Messages.Platform2.Variant9) {
                this.ReadFailure(reply.PlatformKind, data, out serverVersion, out message, out error);
                return false;
            }
            Log.Info(string.Format("Received {0} ({1} bytes).", reply.PlatformKind, data.Length));
            // A second pass over the whole buffer, used only to validate it. The returned record
            // is discarded, and the reply read earlier is the one used below.
            Serializer.Deserialize<Messages.NameRecord>(data, new Serializer.ReadDelegate<Messages.NameRecord>(Messages.NameRecord.Read), out bool invalid);
            if (invalid) {
                error = "An invalid response was received from the server.";
                return false;
            }
            try {
                // Major becomes the submit result. Minor is only logged when it is not zero.
                HighScoreTable.SubmitResult submitted = (HighScoreTable.SubmitResult)reply.Major;
                if (reply.Minor != 0) {
                    Log.Error(string.Format("SubCode2 is {0}.", reply.Minor));
                }
                string text = reply.GetText();
                // For TooLow the text must parse as an integer. Text "1500" gives minimumScore
                // 1500 and returns true. Text "abc" makes TryParse leave minimumScore at 0, result
                // stays Unset, and the call returns false.
                if (submitted == HighScoreTable.SubmitResult.TooLow) {
                    if (int.TryParse(text, out minimumScore)) {
                        result = HighScoreTable.SubmitResult.TooLow;
                        return true;
                    }
                    else {
                        Log.Error("Got invalid message text: " + text);
                        error = "The server did not return the minimum score needed.";
                        return false;
                    }
                }
                // Text is not expected for other results; it is logged, but the result is still
                // returned.
                if (StringUtil.HasText(text)) {
                    Log.Error("Got unexpected message text: " + text);
                }
                result = submitted;
                return true;
            }
            catch (Exception ex) {
                // Any exception while interpreting the reply ends as false with a generic error.
                Log.Exception(ex);
                error = "A problem occurred parsing the score.";
                return false;
            }
        }

        /// <summary>
        /// Builds the same profile request as SubmitScore, but sent as Variant10 and accepting only
        /// Variant11. The server's major code is handed back as a raw byte without being
        /// interpreted.
        /// </summary>
        public bool
        SubmitQuery(
            ushort session,
            ushort level,
            bool isPremium,
            uint setNumber,
            HighScoreTable.ScoreEntry entry,
            out ushort? serverVersion,
            out string message,
            out string error,
            out byte code
        ) {
            serverVersion = null;
            message = null;
            error = null;
            code = 0;
            // Same set-number check as SubmitScore, made before anything is sent.
            if (setNumber != entry.SetNumber) {
                Log.Error(string.Format("Set {0} is not the same as the scores set {1}.", setNumber, entry.SetNumber));
                error = "An internal error occurred (sn).";
                return false;
            }
            Messages.ExtendedUserProfile request = new Messages.ExtendedUserProfile() {
                PlatformKind = Messages.Platform2.Variant10,
                Session = session,
                IsPremium = isPremium,
                Level = level,
                PlatformCode = (byte)Platform2.GetPlatformCode(false, false, false, false),
                GroupCode = this.category,
                Seed = setNumber,
                UserId = entry.UserId,
                Rank = entry.Score,
                Points = entry.Bonus,
                Wins = entry.Time,
                Losses = entry.Extra,
                Stat1 = entry.Flag1,
                Stat2 = entry.Flag2,
                Stat3 = entry.Flag3,
                Stat4 = entry.Flag4,
                Identity = entry.Date
            };
            request.SetName(entry.Name);
            request.SetCountryCode(entry.CountryCode);
            request.SetExtra(entry.FacebookId);
            byte[] data = this.SendRequest(request.ToBytes());
            if (data == null || data.Length == 0) {
                Log.Error("No data.");
                return false;
            }
            Serializer.ByteReader reader = new Serializer.ByteReader(data);
            Messages.NameRecord reply;
            reply = new Messages.NameRecord();
            Messages.NameRecord.Read(reader, ref reply);
            if (reply.PlatformKind != Messages.Platform2.Variant11) {
                this.ReadFailure(reply.PlatformKind, data, out serverVersion, out message, out error);
                return false;
            }
            Log.Info(string.Format("Received {0} ({1} bytes).", reply.PlatformKind, data.Length));
            // Only the invalid flag is used; the fields come from the reply read at the start.
            Serializer.Deserialize<Messages.NameRecord>(data, new Serializer.ReadDelegate<Messages.NameRecord>(Messages.NameRecord.Read), out bool invalid);
            if (invalid) {
                error = "An invalid response was received from the server.";
                return false;
            }
            try {
                string text = reply.GetText();
                if (StringUtil.HasText(text)) {
                    Log.Error("Got unexpected message text: " + text);
                }
                // Unlike SubmitScore, the code is not mapped to SubmitResult, and any text never
                // changes the outcome.
                code = reply.Major;
                return true;
            }
            catch (Exception ex) {
                Log.Exception(ex);
                error = "A problem occurred parsing the response.";
                return false;
            }
        }

        /// <summary>
        /// This must check resultData is not null first because resultData is only
        /// valid if it's not null.  Some errors don't return a result data so a
        /// default is set.
        /// </summary>
        private void
        ReadFailure(
            Messages.Platform2 kind,
            byte[] resultData,
            out ushort? serverVersion,
            out string message,
            out string error
        ) {
            // Every out value is cleared first, so each branch below leaves exactly one of them
            // set.
            serverVersion = null;
            message = null;
            error = null;
            // Covers callers that have no reply bytes and reports a generic error.
            if (resultData == null) {
                Log.Error("No result data.");
                error = "No data returned from the server.";
            }
            else if (kind == Messages.Platform2.Variant1) {
                Messages.NameRecord record = Serializer.Deserialize<Messages.NameRecord>(resultData, new Serializer.ReadDelegate<Messages.NameRecord>(Messages.NameRecord.Read), out bool recordInvalid);
                if (!recordInvalid) {
                    Log.Info("Message: " + record);
                    message = record.GetText();
                }
                else {
                    error = "An invalid message was received from the server.";
                }
            }
            else if (kind == Messages.Platform2.Variant3) {
                Messages.ErrorReply errorReply = Serializer.Deserialize<Messages.ErrorReply>(resultData, new Serializer.ReadDelegate<Messages.ErrorReply>(Messages.ErrorReply.Read), out bool errorInvalid);
                if (!errorInvalid) {
                    Log.Error("Result: " + errorReply);
                    error = errorReply.GetText();
                }
                else {
                    error = "An error message was received from the server.";
                }
            }
            else if (kind == Messages.Platform2.Variant4) {
                Messages.VersionReply versionReply = Serializer.Deserialize<Messages.VersionReply>(resultData, new Serializer.ReadDelegate<Messages.VersionReply>(Messages.VersionReply.Read), out bool versionInvalid);
                if (!versionInvalid) {
                    Log.Error("Bad version: " + versionReply);
                    serverVersion = versionReply.ServerVersion;
                }
                else {
                    error = "An bad version message was received from the server.";
                }
            }
            else {
                Log.Error("Got unexpected message id: " + kind.ToString());
                error = "Unexpected message (" + ((byte)kind).ToString() + ") received from the server.";
            }
        }
    }

    #endregion
}
