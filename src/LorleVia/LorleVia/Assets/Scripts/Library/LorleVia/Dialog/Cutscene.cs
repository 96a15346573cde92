using System.Collections.Generic;
using UnityEngine;
using I2.Loc;

namespace Dialog
{
    /// <summary>
    /// Lets cutscene assets be created from the Unity asset menu.
    /// </summary>
    [CreateAssetMenu(menuName = "Dialog/Cutscene")]
    public class Cutscene : ScriptableObject
    {
        [SerializeField]
        private List<DialogScreen> dialogScreens;
        public List<DialogScreen> DialogScreens
        {
            get { return dialogScreens; }
            set { dialogScreens = value; }
        }
    }

    /// <summary>
    /// to use when making multi-layered portaits
    /// index 0 is the background layer
    /// 1 is the back layer
    /// 2 is middle layer
    /// 3 is front layer
    /// </summary>
    [System.Serializable]
    public class DialogScreen
    {
        public string characterNameKey;
        public string textKey;
        public Sprite backGroundImage;
        /// <summary>
        /// Four layers, in the order given above. A null layer is hidden by DialogUI.
        /// </summary>
        public Sprite[] characterPortraits = new Sprite[4];
    }
}
