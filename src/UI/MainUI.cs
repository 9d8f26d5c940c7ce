/*
 * Collects inspector references to the game's UI panels and managers, so other code can reach each
 * one through a single MainUI instance. MyUpdate is not a Unity hook. It forwards a frame update
 * to Farm, BuildingInfo and Chunk, in that order, only when some other code calls it.
 */
using Mono;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class MainUI : MonoBehaviour
    {
        // Variablen   --------------------------------------------------------------------------------
        private const float iconSize3D = 0.3f;



        // Vorgegebene  -------------------------------------------------------------------------------
        [SerializeField] public PrefabManager prefabManager;
        /// <summary>
        /// The sound manager stays private here, while prefabManager is public so other code can
        /// read it through this class.
        /// </summary>
        [SerializeField] private SoundManager soundManager;
        // Vorgegebene → CustomPannels
        [SerializeField] public Farm                    Farm;
        [SerializeField] public Clicker                 Clicker;
        [SerializeField] public MasterMenu              MasterMenu;
        [SerializeField] public BuildingInventar        BuildingInventar;
        [SerializeField] public BuildingInfo            BuildingInfo;
        [SerializeField] public IconMenu                IconMenu;
        [SerializeField] public BigCristall             BigCristall;
        [SerializeField] public Chunk                   Chunk;
        [SerializeField] public Akku                    Akku;
        [SerializeField] public DroneHangar             DroneHangar;
        [SerializeField] public SolarPower              SolarPower;
        [SerializeField] public FlyingTextManager       FlyingTextManager;
        [SerializeField] public EscMenu                 EscMenu;
        [SerializeField] public TutorialManager         TutorialManager;
        [SerializeField] public Quest                   Quest;
        [SerializeField] public YouLouseInfo            YouLouseInfo;
        [SerializeField] public EnemyInfoPannel         EnemyInfoPannel;
        [SerializeField] public EnergiePopupTutorial    EnergiePopupTutorial;
        [SerializeField] public EnergyBalken            EnergyBalken;
        [SerializeField] public TowerEnergy_Manager     TowerEnergy_Manager;
        [SerializeField] public Clicker_TimeLine        Clicker_TimeLine;
        [SerializeField] public WinOrLoseAnimation      WinOrLoseAnimation;
        [SerializeField] public IngameSettings          IngameSettings;
        [SerializeField] public KeybordShurtcuts        keybordShurtcuts;
        [SerializeField] public HighscoreComunicator    HighscoreComunicator;
        [SerializeField] public HighscoreAnzeige        HighscoreAnzeige;
        [SerializeField] public HighscoreUploader       HighscoreUploader;
        [SerializeField] public DemoEndsHere            DemoEndsHere;
        [SerializeField] public Trailer_Clip1           Trailer_Clip1;






        //  Custom funktionen   ---------------------------------------------------------------------

        public void MyUpdate()
        {
            // Each call runs Farm, then BuildingInfo, then Chunk, exactly once. These three panels
            // get no per-frame refresh from this class except through this method.
            Farm.MyUpdate();
            BuildingInfo.MyUpdate();
            Chunk.MyUpdate();
        }
    }
}
