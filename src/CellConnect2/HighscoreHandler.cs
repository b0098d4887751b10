using UnityEngine;

namespace CellConnect2
{
    public class HighscoreHandler
    {
        static int ClassicHighScore;
        static int ClassicScore;

        //player prefs
        static string ClassicHighScorePref = "BlockLockBestScore";
        static string ClassicScorePref = "BlockLockScore";


        public static int GetClassicHighScore()
        {
            // Returns whichever of the two stored values is larger, so a current score above the
            // saved best is reported as the best.
            return ClassicScore > ClassicHighScore ? ClassicScore : ClassicHighScore;
        }

        public static int GetClassicScore()
        {
            return ClassicScore;
        }

        /// <summary>
        /// Only raises the value; a lower argument leaves it unchanged and the current maximum is
        /// returned.
        /// </summary>
        public static int SetClassicHighScore(int highScore)
        {
            if (highScore > ClassicHighScore)
            {
                ClassicHighScore = highScore;
            }

            return ClassicHighScore;
        }

        public static int SetClassicScore(int score)
        {
            ClassicScore = score;

            return ClassicScore;
        }

        //player prefs
        public static void SetScoresToPrefs()
        {
            PlayerPrefs.SetInt(ClassicHighScorePref, ClassicHighScore);
            PlayerPrefs.SetInt(ClassicScorePref, ClassicScore);
        }

        public static void GetScoresFromPrefs()
        {
            // A missing key reads as 0, which never lowers the high score.
            int rHigh = PlayerPrefs.GetInt(ClassicHighScorePref);
            int rClassic = PlayerPrefs.GetInt(ClassicScorePref);

            // Goes through the setters: the high score can only be raised, the current score
            // takes the stored value.
            SetClassicHighScore(rHigh);
            SetClassicScore(rClassic);
        }
    }

}
