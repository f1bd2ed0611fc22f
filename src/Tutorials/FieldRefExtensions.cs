namespace Tutorials {
    // Reference access to the fields of a high score entry.
    public static class FieldRefExtensions {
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
    }
}
