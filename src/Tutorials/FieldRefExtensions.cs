/*
 * Hands out ref access to the score, bonus, time and four flag fields of a high score entry, both
 * as extension methods and as plain static forwarders with one-letter names.
 */
namespace Tutorials {
    // Reference access to the fields of a high score entry.
    public static class FieldRefExtensions {
        /// <summary>
        /// Returning a ref to a field of a by-value parameter compiles only when ScoreEntry is a
        /// reference type, so writes through the ref change the entry itself.
        /// </summary>
        public static ref int ScoreRef(this App.Options.HighScoreTable.ScoreEntry entry) {
            return ref entry.Score;
        }
        public static ref int BonusRef(this App.Options.HighScoreTable.ScoreEntry entry) {
            return ref entry.Bonus;
        }
        public static ref uint TimeRef(this App.Options.HighScoreTable.ScoreEntry entry) {
            return ref entry.Time;
        }
        public static ref sbyte Flag1Ref(this App.Options.HighScoreTable.ScoreEntry entry) {
            return ref entry.Flag1;
        }
        public static ref sbyte Flag2Ref(this App.Options.HighScoreTable.ScoreEntry entry) {
            return ref entry.Flag2;
        }
        public static ref sbyte Flag3Ref(this App.Options.HighScoreTable.ScoreEntry entry) {
            return ref entry.Flag3;
        }
        public static ref sbyte Flag4Ref(this App.Options.HighScoreTable.ScoreEntry entry) {
            return ref entry.Flag4;
        }

        /// <summary>
        /// Each forwarder passes the entry on unchanged and returns the same ref.
        /// </summary>
        public static ref int A(App.Options.HighScoreTable.ScoreEntry entry) => ref entry.ScoreRef();
        public static ref int a(App.Options.HighScoreTable.ScoreEntry entry) => ref entry.BonusRef();
        public static ref uint B(App.Options.HighScoreTable.ScoreEntry entry) => ref entry.TimeRef();
        public static ref sbyte b(App.Options.HighScoreTable.ScoreEntry entry) => ref entry.Flag1Ref();
        public static ref sbyte C(App.Options.HighScoreTable.ScoreEntry entry) => ref entry.Flag2Ref();
        public static ref sbyte c(App.Options.HighScoreTable.ScoreEntry entry) => ref entry.Flag3Ref();
        public static ref sbyte D(App.Options.HighScoreTable.ScoreEntry entry) => ref entry.Flag4Ref();
    }
}
