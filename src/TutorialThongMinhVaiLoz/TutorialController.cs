/*
 * Runs a three-stage tutorial level on top of GameplayController. Stage 0 teaches movement, stage
 * 1 the right joystick and an attack on a spawned enemy, and stage 2 enemy AI and the four
 * boosters. GameData.instance.Tutorial holds the current stage, and playingstage with
 * playingcheckpoint names the one checkpoint that CompleteCheckPoint accepts next. Each accepted
 * checkpoint changes the prompt and advances that pair. Past stage 2, NextTutorialStage sets
 * Tutorial to -1 and schedules the end screen. In stage 2, DeFreezePlayers schedules each
 * following booster checkpoint through Invoke.
 */
using UnityEngine;
using UnityEngine.UI;
using Firebase.Analytics;

namespace TutorialThongMinhVaiLoz
{
    public class TutorialController : GameplayController
    {
        [Header("Map prefab")]
        public MapPrefab MapTutorial;

        public GameObject leftJoystick;
        public GameObject rightJoyStick;

        [Header("First Phase")]
        public GameObject stage1;
        public GameObject stage2;
        public GameObject stage3;
        public GameObject preTut;
        public GameObject playingTut;
        public GameObject postTut;

        public UILabel lbStage;
        /// <summary>
        /// Together with playingstage, this is the checkpoint CompleteCheckPoint accepts next. Both
        /// start at 0, so the first call must be (0, 0). Both become -1 once the tutorial ends.
        /// </summary>
        public int playingcheckpoint = 0;
        public int playingstage = 0;

        public UILabel healBooster;
        public UILabel shieldBooster;
        public UILabel killBooster;
        public UILabel weaponBooster;

        public GameObject healIcon, shieldIcon, killIcon, weaponIcon;

        public GameObject rightstick;

        public GameObject healb, shieldb, buffb, weaponb;
        /// <summary>
        /// Scale tween on lbStage, replayed from its start to draw the eye to new prompts.
        /// </summary>
        private TweenScale stageTween;

        [Header("first")]
        public UILabel lbstart;
        public UILabel lbcontinue;
        public UILabel lbright;
        public UILabel lbbheal;
        public UILabel lbbshield;
        public UILabel lbbbuff;
        public UILabel lbbweap;
        public UILabel lbtitle1;
        public UILabel lbtitle2;
        public UILabel lbtut1;
        public UILabel lbtut2;
        public UILabel lbfinal;
        public UILabel lbswleft;
        public UILabel lbswright;
        public UILabel lbswup;
        public UILabel lbswdown;

		public Transform moveHerePosition;
		public GameObject continuebutton;
		public GameObject tomenubutton;

		[Header("second")]

		public UILabel lbMoveLeft;

		public UILabel lbAttackRight;

		public UILabel lbDropWeapon;

		public GameObject touchAttackObject;

		public GameObject groupMoveRight;
		public GameObject groupMoveLeft;
		public GameObject groupJump;
		public GameObject groupCrounch;
		public GameObject groupMoveHere;

        public override void Start()
        {
			// The attack touch area stays hidden until the last checkpoint of stage 0 turns it on.
			touchAttackObject.SetActive (false);
			// The mission text differs between a first run and a repeat run. lbtut2 gets the same
			// text wrapped in label tags.
			if (!GameData.instance.DoneTutorialFirstTime)
            {
				lbtut1.text=GameData.instance.usingLanguage["missiontutorial"].Value;
				lbtut2.text="[s]"+GameData.instance.usingLanguage["missiontutorial"].Value+"[-]";
            }
			else
            {
               
				lbtut1.text = GameData.instance.usingLanguage["missiontutorial2"].Value;
				lbtut2.text = "[s]"+GameData.instance.usingLanguage["missiontutorial2"].Value +"[-]";
            }
            lbtitle1.text = GameData.instance.usingLanguage["tutorial"].Value;
			lbtitle2.text = GameData.instance.usingLanguage["tutorial"].Value;
			lbstart.text = GameData.instance.usingLanguage["start"].Value;
			lbcontinue.text = GameData.instance.usingLanguage["continue"].Value;
			lbright.text = GameData.instance.usingLanguage["rightjoy"].Value;
			lbbheal.text = GameData.instance.usingLanguage["healboostertu"].Value;
			lbbshield.text = GameData.instance.usingLanguage["shieldboostertu"].Value;
			lbbbuff.text = GameData.instance.usingLanguage["buffboostertu"].Value;
			lbbweap.text = GameData.instance.usingLanguage["weapboostertu"].Value;
			lbswleft.text = GameData.instance.usingLanguage["swipeleft"].Value;
			lbswright.text = GameData.instance.usingLanguage["swiperight"].Value;
			lbswup.text = GameData.instance.usingLanguage["swipeup"].Value;
			lbswdown.text = GameData.instance.usingLanguage["swipedown"].Value;
			lbMoveLeft.text = GameData.instance.usingLanguage["joymoveleft"].Value;
			lbAttackRight.text = GameData.instance.usingLanguage["joyattackright"].Value;
			lbDropWeapon.text = GameData.instance.usingLanguage["dropit"].Value;


            // Must be fetched here before StartTutorial, since StartTutorialStage and
            // CompleteCheckPoint replay this tween.
            stageTween = lbStage.GetComponent<TweenScale>();

            GameConfig.instance.SoundMultiplier = 1f;
			GameConfig.instance.SoundMultiplier = 0.75f;

			// Only the pre-tutorial panel shows until StartTutorial is called.
			preTut.SetActive (true);
			playingTut.SetActive (false);
			postTut.SetActive (false);
            camFollow.allowFollow = true;

            // Fills the booster counters from saved stock and hides all four booster icons until
            // stage 2.
            SetBoosters(GameData.instance.HealBooster, GameData.instance.ShieldBooster, GameData.instance.BuffBooster, GameData.instance.WeaponBooster);
        }

        public void StartTutorial()
        {
            // Stage must be 0 before StartTutorialStage(0), because CompleteCheckPoint only acts
            // when its stage equals Tutorial.
            GameData.instance.Tutorial = 0;
            Stickman player = spawnStickman(MapTutorial.playerSpawnPosition[0].position, Color.white, false, 0, -1, 0, true, -1, false, 200, -1, 1f);
            // Invoke calls the Stickman's HidePlayer by name two seconds after the spawn.
            player.Invoke("HidePlayer", 2f);

            StartTutorialStage(0);
            playingTut.SetActive(true);
            preTut.SetActive(false);
            postTut.SetActive(false);

            if (GameData.instance.DoneTutorialFirstTime)
            {
                // Analytics exceptions are swallowed, so a logging failure cannot stop the
                // tutorial from starting.
                try
                {
                    FirebaseAnalytics.LogEvent("openmanytimetutorial");
                }
                catch (System.Exception)
                {
                }
            }
            else
            {
                try
                {
                    FirebaseAnalytics.LogEvent("openfirsttutorial");
                }
                catch (System.Exception)
                {
                }           
            }
        }

        /// <summary>
        /// Sets up the joysticks, the stage panel, the prompt and its tween for the start of a
        /// stage. AI is on only in stage 2, and the right joystick only from stage 1. Any other
        /// stage value does nothing.
        /// </summary>
        private void StartTutorialStage(int stage)
        {
            switch (stage)
            {
                case 0:
                    enableAI = false;
                    leftJoystick.SetActive(true);
                    rightJoyStick.SetActive(false);
                    stage1.SetActive(true);
                    stage2.SetActive(false);
                    stage3.SetActive(false);
                    lbStage.text = GameData.instance.usingLanguage["swiperight"].Value;
                    stageTween.ResetToBeginning();
                    stageTween.PlayForward();

					// Only the move-right hint shows at first; CompleteCheckPoint swaps these
					// groups as the stage 0 checkpoints pass.
					groupMoveRight.SetActive (true);
					groupMoveLeft.SetActive (false);
					groupJump.SetActive (false);
					groupCrounch.SetActive (false);

                    break;
                case 1:
                    enableAI = false;
                    leftJoystick.SetActive(true);
                    rightJoyStick.SetActive(true);
                    stage1.SetActive(false);
                    stage2.SetActive(true);
                    stage3.SetActive(false);
                    lbStage.text = GameData.instance.usingLanguage["rightjoy"].Value;
                    stageTween.ResetToBeginning();
                    stageTween.PlayForward();
                    rightstick.SetActive(true);


                    break;
                case 2:
                    enableAI = true;
                    leftJoystick.SetActive(true);
                    rightJoyStick.SetActive(true);
                    stage1.SetActive(false);
                    stage2.SetActive(false);
                    stage3.SetActive(true);
                    lbStage.text = GameData.instance.usingLanguage["fightenemy"].Value;
                    stageTween.ResetToBeginning();
                    stageTween.PlayForward();

                    break;
            }
        }
     

        public void NextTutorialStage()
        {
            // Past stage 2 the tutorial ends. A first completion shows the continue button, marks
            // the tutorial done and adds 500 coins; a later run shows only the menu button.
            // Setting Tutorial to -1 makes CompleteCheckPoint ignore further calls, and the end
            // screen appears two seconds later.
            GameData.instance.Tutorial ++;
            if (GameData.instance.Tutorial > 2)
            {
				if (!GameData.instance.DoneTutorialFirstTime) {
					continuebutton.SetActive (true);
					tomenubutton.SetActive (false);
					GameData.instance.DoneTutorialFirstTime = true;
					GameData.instance.Coin += 500;
				} else {
					continuebutton.SetActive (false);
					tomenubutton.SetActive (true);
				}
				GameData.instance.Tutorial = -1;
                Invoke("ToDoneTutorial", 2f);

            }
            else
            {
                StartTutorialStage(GameData.instance.Tutorial);
            }
        }

        /// <summary>
        /// Called by Invoke from NextTutorialStage. It switches to the post-tutorial panel and
        /// hides both joysticks.
        /// </summary>
        private void ToDoneTutorial()
        {
			playingTut.SetActive (false);
			preTut.SetActive (false);
			postTut.SetActive (true);
			leftJoystick.SetActive (false);
			rightJoyStick.SetActive (false);



            try
            {
                FirebaseAnalytics.LogEvent("endtutorial");
            }
            catch (System.Exception)
            {
            }
        }
        
        /// <summary>
        /// Moves the tutorial on when a checkpoint is reached, showing the next prompt and setting
        /// the expected pair for the one after. For example, with (0, 2) expected, a call of (0, 2)
        /// shows the swipe-down prompt and expects (0, 3). A repeated (0, 2) then returns at once.
        /// </summary>
        public void CompleteCheckPoint(int stage, int checkpoint)
        {
            // Any pair but the expected one is dropped. The stage must also equal
            // GameData.instance.Tutorial to be acted on.
            if (checkpoint != playingcheckpoint || stage != playingstage)
            {
                return;
            }
            if (stage == GameData.instance.Tutorial)
            {
                switch (stage)
                {
                    case 0:
                        if (checkpoint == 0)
                        {
                            lbStage.text = GameData.instance.usingLanguage["swipeleft"].Value;
                            playingstage = 0;
                            playingcheckpoint = 1;

							groupMoveRight.SetActive (false);
							groupMoveLeft.SetActive (true);
							groupJump.SetActive (false);
							groupCrounch.SetActive (false);
                        }
                        else if (checkpoint == 1)
                        {
                            lbStage.text = GameData.instance.usingLanguage["swipeup"].Value;
                            playingstage = 0;
                            playingcheckpoint = 2;

							groupMoveRight.SetActive (false);
							groupMoveLeft.SetActive (false);
							groupJump.SetActive (true);
							groupCrounch.SetActive (false);
                        }
                        else if (checkpoint == 2)
                        {
                            lbStage.text = GameData.instance.usingLanguage["swipedown"].Value;
                            playingstage = 0;
                            playingcheckpoint = 3;

							groupMoveRight.SetActive (false);
							groupMoveLeft.SetActive (false);
							groupJump.SetActive (false);
							groupCrounch.SetActive (true);
                        }
                        else if (checkpoint == 3)
                        {
							groupMoveRight.SetActive (false);
							groupMoveLeft.SetActive (false);
							groupJump.SetActive (false);
							groupCrounch.SetActive (false);
                            // NextTutorialStage moves Tutorial to 1 and sets up stage 1 before the
                            // expected pair becomes (1, 0).
                            NextTutorialStage();
                            playingstage = 1;
                            playingcheckpoint = 0;
							touchAttackObject.SetActive (true);
                        }
                        break;
                    case 1:
                        if (checkpoint == 0)
                        {
                          
							rightstick.SetActive(false);
                            lbStage.text = GameData.instance.usingLanguage["attackenemy"].Value;
                            stageTween.ResetToBeginning();
                            stageTween.PlayForward();
                            enableAI = false;
                            // Spawns the enemy to attack with AI off. Checkpoint (1, 1) then moves
                            // on to stage 2.
                            spawnStickman(MapTutorial.botSpawnPosition[0].position, Color.black, true, 0, 0, 10, true, -1, false, 20, -1, 1f);
                            playingstage = 1;
                            playingcheckpoint = 1;
                        }
                        else if (checkpoint == 1)
                        {
                            // Starts stage 2, which turns enemy AI on.
                            NextTutorialStage();
                            playingstage = 2;
                            playingcheckpoint = 0;
                        }
                        break;
                    case 2:
                        // Stage 2 walks through the four boosters. Each checkpoint shows one
                        // booster hint and its icon, freezes all players and expects the next
                        // checkpoint. DeFreezePlayers then hides the hint and schedules that
                        // checkpoint six seconds later.
                        if(checkpoint == 0)
                        {
                            lbStage.text = GameData.instance.usingLanguage["healboostertu"].Value;
                            stageTween.ResetToBeginning();
                            stageTween.PlayForward();
                            healb.SetActive(true);
                            FreezePlayers();
                            playingstage = 2;
                            playingcheckpoint = 1;
                            healIcon.SetActive(true);
                        }
                        else if (checkpoint == 1)
                        {
                            lbStage.text = GameData.instance.usingLanguage["shieldboostertu"].Value;
                            stageTween.ResetToBeginning();
                            stageTween.PlayForward();
                            shieldb.SetActive(true);
                            FreezePlayers();
                            playingstage = 2;
                            playingcheckpoint = 2;
                            shieldIcon.SetActive(true);
                        }
                        else if (checkpoint == 2)
                        {
                            lbStage.text = GameData.instance.usingLanguage["buffboostertu"].Value;
                            stageTween.ResetToBeginning();
                            stageTween.PlayForward();
                            buffb.SetActive(true);
                            FreezePlayers();
                            playingstage = 2;
                            playingcheckpoint = 3;
                            // The buff booster step shows the kill icon.
                            killIcon.SetActive(true);
                        }
                        else if (checkpoint == 3)
                        {
                            lbStage.text = GameData.instance.usingLanguage["weapboostertu"].Value;
                            stageTween.ResetToBeginning();
                            stageTween.PlayForward();
                            weaponb.SetActive(true);
                            FreezePlayers();
                            playingstage = 2;
                            playingcheckpoint = 4;
                            weaponIcon.SetActive(true);
                        }
                        else if (checkpoint == 4)
                        {
                            // Tutorial becomes 3 here, so NextTutorialStage runs the end sequence.
                            // The pair is set to -1 so that no later call matches.
                            NextTutorialStage();
                            playingstage = -1;
                            playingcheckpoint = -1;
                            lbStage.text = string.Empty;
                            lbfinal.text = GameData.instance.usingLanguage["tutcompleted"].Value;
                            lbfinal.GetComponent<TweenScale>().ResetToBeginning();
                            lbfinal.GetComponent<TweenScale>().PlayForward();
                            stageTween.ResetToBeginning();
                            stageTween.PlayForward();
                       
                        }
                        break;

                }
            }
        }

        public void Continue()
        {
            // Loads the gameplay scene with a half-second fade out and in.
            AutoFade.LoadLevel("gameplay", 0.5f, 0.5f, Color.clear);
        }

        public void FreezePlayers()
        {
            foreach(var player in players)
            {
                player.movement.Freeze();
            }
        }

        /// <summary>
        /// Unfreezes all players, then uses playingcheckpoint to close the last booster hint shown.
        /// At 1, 2 or 3 it hides that hint and, six seconds later, completes checkpoint (2, 1), (2,
        /// 2) or (2, 3) in turn. At 4 it only hides the weapon hint and icon, and nothing here
        /// schedules (2, 4).
        /// </summary>
        public void DeFreezePlayers()
        {
            foreach (var player in players)
            {
                player.movement.DeFreeze();
            }
            if(playingcheckpoint == 1)
            {
                healb.SetActive(false);
                Invoke("ToShield", 6f);
            }
            else if (playingcheckpoint == 2)
            {
                shieldb.SetActive(false);
                Invoke("ToBuff", 6f);
            }
            else if (playingcheckpoint == 3)
            {
                buffb.SetActive(false);
                Invoke("ToWeapon", 6f);
            }
            else if (playingcheckpoint == 4)
            {
                weaponb.SetActive(false);
                weaponIcon.SetActive(false);
            }
        }

        /// <summary>
        /// These are Invoke targets for DeFreezePlayers, and each completes the next stage 2
        /// checkpoint.
        /// </summary>
        void ToShield()
        {
            CompleteCheckPoint(2, 1);
        }

        void ToBuff()
        {
            CompleteCheckPoint(2, 2);
        }

        void ToWeapon()
        {
            CompleteCheckPoint(2, 3);
        }

        /// <summary>
        /// Shows each count as "x" plus the number and hides a counter's parent when its count is
        /// 0. For example, SetBoosters(2, 0, 1, 0) shows x2 and x1 and hides the shield and weapon
        /// groups. All four icons are hidden here, to be shown one at a time in stage 2.
        /// </summary>
        public void SetBoosters(int heal, int shield, int kill, int weapon)
        {
            healBooster.text = "x" + heal;
            shieldBooster.text = "x" + shield;
            killBooster.text = "x" + kill;
            weaponBooster.text = "x" + weapon;
            
            if(heal == 0)
            {
                healBooster.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                healBooster.transform.parent.gameObject.SetActive(true);
            }
            if (shield == 0)
            {
                shieldBooster.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                shieldBooster.transform.parent.gameObject.SetActive(true);
            }
            if (kill == 0)
            {
                killBooster.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                killBooster.transform.parent.gameObject.SetActive(true);
            }
            if (weapon == 0)
            {
                weaponBooster.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                weaponBooster.transform.parent.gameObject.SetActive(true);
            }
            healIcon.SetActive(false);
            shieldIcon.SetActive(false);
            killIcon.SetActive(false);
            weaponIcon.SetActive(false);

        }
    }
}
