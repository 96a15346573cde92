using GameTime;
using UnityEngine.SceneManagement;

namespace Overworld
{
    public static class LevelSwitch
    {
        /// <summary>
        /// Loads the scene and advances the game time by hourChange hours
        /// </summary>
        public static void GoToLevel(string scene, int hourChange)
        {
            SceneManager.LoadScene(scene);
            GameTimeHandler.CurrentDateTime.Hours += hourChange;
        }
    }
}
