/*
 * Sets up the pool scene. The children of _Crystals are crystals whose indices match rock indices,
 * and the last child is the SOS crystal. Start shows the crystals already placed. It then runs at
 * most one intro: the first-visit conversation, a conversation for newly collected rocks, or the
 * SOS conversation. Each intro places the crystals that are due and splashes in the ones that were
 * newly shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace EvnoVia.Pool
{
    public class Game : Singleton<Game>
    {
        [SerializeField] public RippleSharp _Ripples;
        [SerializeField] public Transform _Crystals;
        [SerializeField] public AudioSource _SplashSfx;

        public static PlayerSessionDAO.PoolDAO DAO
        {
            get { return Singleton<ApplicationManager>.Instance.PlayerSessionDAO.Pool; }
        }

        public bool SosCrystalUnlocked
        {
            get
            {
                // Example: 5 crystals need 4 played clips, one for each non-SOS crystal.
                return DAO.ForceAllPlayed || SyncWithYourBreathing.PlayedClipCount >= _Crystals.childCount - 1;
            }
        }

        public bool SosCrystalPlaced
        {
            get { return SosCrystalUnlocked && DAO.PlacedCrystals.Contains(_Crystals.childCount - 1); }
        }


        protected override void Awake()
        {
            base.Awake();
            LoadingScreen.Instance.Hide();
        }


        private void Start()
        {
            // Records the pool as the player's current location.
            ApplicationManager.Instance.PlayerSessionDAO.Player.currentLocation = LocationType.Pool;

            // Crystals placed on earlier visits are shown without effects. Only those placed by
            // this visit's intro splash in.
            for (var i = 0; i < _Crystals.childCount; i++)
                _Crystals.GetChild(i).gameObject.SetActive(DAO.PlacedCrystals.Contains(i));

            StartCoroutine(CoIntro());
        }
        
        
        IEnumerator CoIntro()
        {
            if (!Singleton<StoryManager>.Instance.IsConversationDisplayed("Enter Pool (First Time)"))
            {
                Singleton<StoryManager>.Instance.StartConversation("Enter Pool (First Time)");
                yield return new WaitForConversation();
                PlaceNewCrystals();
            }
            else if (!DAO.PlacedCrystals.IsSupersetOf(DAO.CollectedRocks))
            {
                Singleton<StoryManager>.Instance.StartConversation("Enter Pool (New Crystal)");
                yield return new WaitForConversation();
                PlaceNewCrystals();
            }
            else if (!Singleton<StoryManager>.Instance.IsConversationActive && SosCrystalUnlocked && !DAO.PlacedCrystals.Contains(_Crystals.childCount - 1))
            {
                Singleton<StoryManager>.Instance.StartConversation("SOS Crystal");
                yield return new WaitForConversation();
                PlaceNewCrystals(true);
            }      

        }


        private void PlaceNewCrystals(bool isSos = false)
        {
            // Every collected rock becomes placed, not just the new ones. Adding an id that is
            // already in PlacedCrystals is harmless to the loop below.
            var Ids = new HashSet<int>(DAO.CollectedRocks);

            // Once the SOS crystal has been placed, the saved flag keeps it placed on later calls.
            if (isSos || DAO.SosCrystalPlaced)
            {
                Ids.Add(_Crystals.childCount - 1);
                DAO.SosCrystalPlaced = true;
            }

            foreach (var Id in Ids)
                DAO.PlacedCrystals.Add(Id);

            for (var I = 0; I < _Crystals.childCount; I++)
            {
                var Crystal = _Crystals.GetChild(I);

                // Only crystals that are still hidden are activated, so each one gets its splash
                // once.
                if (DAO.PlacedCrystals.Contains(I) && !Crystal.gameObject.activeSelf)
                    ActivateCrystal(Crystal);
            }
        }


        private void ActivateCrystal(Transform crystal)
        {
            crystal.gameObject.SetActive(true);
            // The ripple is placed at the crystal's screen position.
            _Ripples.SplashAtScreenPoint(Camera.main.WorldToScreenPoint(crystal.position));
            VfxFactory.CreateVfx(VfxFactory.vfx_id_type.VFX_ID_HIT_LIGHT_C_AIR, crystal.position);
            _SplashSfx.Play();
        }
    }
}
