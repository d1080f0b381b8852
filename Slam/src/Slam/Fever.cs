/*
 * Runs a fever meter: AddScore fills a score scaled by the player's Focus, and reaching the limit
 * calls ActivateFever, which starts a timed fever phase that EndFever closes and resets. Outside
 * fever the score decays after a one-second hold that follows each gain; during fever a timer
 * counts up to an extended limit. Each change is broadcast through Postmaster as a focus-bar
 * fraction, plus aiming-line and GUI toggles. Start leaves the decay speed at zero, so Init must
 * be called once the match player exists for decay and the Focus-extended limit to apply.
 */
using UnityEngine;

namespace Slam
{
    public class Fever : MonoBehaviour
    {
        /// <summary>
        /// Static, so it is shared by every instance, and any instance's Start resets it to false.
        /// </summary>
        private static bool myFeverActive;

        private bool myTimeToEndFever;
        private float myFeverScore;
        public float myFeverScoreLimit;

        private float myFeverTimer;
        public float myFeverTimeLimit;

        public ParticleSystem OnFireVFX;
        [HideInInspector]
        public bool myOnFire;

        public float myMaxTimeModifier;
        public float myMaxScoreModifier;
        public float myMaxPenaltyModifier;

        public float myDecreaseSpeedMin;
        public float myDecreaseSpeedMax;

        private float myExtendedFeverTimeLimit;
        private float myDecreaseSpeed;
        private bool myHaveBeenOnFire;

        private float myDelayToDecreaseTimer;

        [HideInInspector]
        public bool myActive = true;

        public static bool GetFeveActivate()
        {
            return myFeverActive;
        }

        // Use this for initialization
        void Start()
        {
            myHaveBeenOnFire = false;
            myFeverActive = false;
            myFeverTimer = 0.0f;
            myFeverScore = 0.0f;
            myExtendedFeverTimeLimit = myFeverTimeLimit;
            myDelayToDecreaseTimer = 0.0f;

            // Paired with the removal in OnDestroy so the handler is not called after this
            // component is destroyed.
            Postmaster.GetInstance().AddSubsriber(ReceiveMessage, PMMessageType.PM_GAME_TIMES_UP);
        }
        void OnDestroy()
        {
            Postmaster.GetInstance().RemoveSubscriber(ReceiveMessage, PMMessageType.PM_GAME_TIMES_UP);
        }

        private void ReceiveMessage(EventMessage aMessage)
        {
            if (aMessage.PMMessageType == PMMessageType.PM_GAME_TIMES_UP &&
                OnFireVFX != null)
            {
                OnFireVFX.Stop();
                OnFireVFX.gameObject.SetActive(false);
            }
        }

        public void Init()
        {
            // Focus is treated as a percentage. Example: Focus 50, limit 10, time modifier 0.5
            // gives 10 + 10*0.5*0.5 = 12.5 seconds; with decrease speeds 10 to 20 the decay is 20
            // - 10*0.5 = 15 per second, so higher Focus means longer fever and slower decay.
            float focus = (float)SlamGame.Instance.Match.MyPlayer.Focus / 100;
            myExtendedFeverTimeLimit = myFeverTimeLimit + (myFeverTimeLimit * focus * myMaxTimeModifier);
            myDecreaseSpeed = myDecreaseSpeedMax - ((myDecreaseSpeedMax - myDecreaseSpeedMin) * focus);
        }

        public float GetPercent ()
        {
            return Mathf.Clamp01 (myFeverScore / myFeverScoreLimit);
        }

        // Update is called once per frame
        void Update()
        {
            if (myFeverActive)
            {
                myFeverTimer += Time.deltaTime;
                // Sends the fraction of fever time left: 3 of 12 seconds gives |0.25 - 1| = 0.75.
                // If ExtendFeverTime has pushed the timer below zero the value goes above 1.
                float toSend = myFeverTimer / myExtendedFeverTimeLimit;
                toSend = Mathf.Abs(toSend - 1.0f);
                Postmaster.GetInstance ().SendMessage (PMMessageType.PM_GAME_FOCUSBAR, toSend);

                if(myFeverTimer >= myExtendedFeverTimeLimit)
                {
                    EndFever ();
                }
            }
            else
            {
                // Not an else: on the frame the hold runs out, decay already applies.
                if( myDelayToDecreaseTimer > 0.0f )
                {
                    myDelayToDecreaseTimer -= Time.deltaTime;
                }
                if( myDelayToDecreaseTimer <= 0.0f )
                {
                    myFeverScore -= myDecreaseSpeed * Time.deltaTime;

                    // Penalties from MissedShot and BlockPenalty can leave the score negative; it
                    // is clamped here once the hold has expired.
                    if( myFeverScore < 0 )
                    {
                        myFeverScore = 0;
                    }

                    Postmaster.GetInstance ().SendMessage (PMMessageType.PM_GAME_FOCUSBAR, this.GetPercent ());
                }
            }
        }

        public void EndFever()
        {
            // The GUI toggle and audio stop run only when fever was on, but the reset below always
            // runs, so calling this outside fever also clears the built-up score.
            if (myFeverActive)
            { 
				Postmaster.GetInstance ().SendMessage (PMMessageType.PM_GUI_FOCUS_TOGGLE, false);
				MasterAudio.StopAllOfSound("InFeverMode");
            }
            myOnFire = false;
            myFeverActive = false;
            myFeverTimer = 0.0f;
            myFeverScore = 0.0f;
            // Stays true until a caller clears it through SetTimeToEndFever.
            myTimeToEndFever = true;
            Postmaster.GetInstance ().SendMessage (PMMessageType.PM_GAME_AIMING_LINE , false);

            Postmaster.GetInstance ().SendMessage (PMMessageType.PM_GAME_FOCUSBAR, 0.0f);

            if(OnFireVFX != null)
            {
                OnFireVFX.Stop ();
            }
        }

        public void ActivateFever()
        {
            Postmaster.GetInstance ().SendMessage (PMMessageType.PM_GAME_ON_FIRE);

            myOnFire = true;
            myFeverActive = true;
            myFeverTimer = 0.0f;
            Postmaster.GetInstance ().SendMessage (PMMessageType.PM_GAME_AIMING_LINE, true);
            Postmaster.GetInstance ().SendMessage (PMMessageType.PM_GUI_FOCUS_TOGGLE, true);

            Postmaster.GetInstance ().SendMessage (PMMessageType.PM_GAME_FOCUSBAR, 1.0f);

            // The streaky bonus fires only on the first fever, since this flag is reset only in
            // Start.
            if( !myHaveBeenOnFire )
            {
                myHaveBeenOnFire = true;

                int streakyLevel = SlamGame.Instance.Match.MyPlayer.GetAbilityLevel (Tricks.ABILITY_STREAKY);

                if( streakyLevel > 0 )
                {
                    Postmaster.GetInstance().SendMessage( PMMessageType.PM_GAME_STREAKY, streakyLevel );
                    SlamGame.Instance.Match.MyPlayer.CatchOnFire();
                }
            }

            MasterAudio.PlaySound("FeverActivated");
			MasterAudio.PlaySound("InFeverMode");

            if (OnFireVFX != null)
            {
                OnFireVFX.Play();
            }
        }

        public void AddScore(int aScore)
        {
            if (!myFeverActive && myActive)
            {
                float focus = (float)SlamGame.Instance.Match.MyPlayer.Focus / 100;
                // The bonus is truncated to an int: 10 points at Focus 50 and modifier 1 give 15,
                // while 3 points give 3 + 1 = 4.
                aScore += (int)(aScore*focus*myMaxScoreModifier);
                myFeverScore += aScore;

                if (myFeverScore >= myFeverScoreLimit)
                {
                    // The score is not reduced here; EndFever zeroes it when the fever finishes.
                    ActivateFever();
                }
                else
                {
                    // Only gains that fall short of the limit restart the one-second hold before
                    // decay.
                    myDelayToDecreaseTimer = 1.0f;
                    Postmaster.GetInstance ().SendMessage (PMMessageType.PM_GAME_FOCUSBAR, this.GetPercent ());
                }
            }
        }

        public void ExtendFeverTime()
        {
            int streakyLevel = SlamGame.Instance.Match.MyPlayer.GetAbilityLevel (Tricks.ABILITY_STREAKY);

            if ( streakyLevel > 1 && myOnFire )
            {
                // Rewinds the timer by 0.15 seconds for each level above 1, so level 3 adds 0.3
                // seconds per call.
                myFeverTimer -= (0.15f) * (streakyLevel-1);
            }
        }

        public void MissedShot()
        {
            // Without the streaky ability a miss changes nothing.
            if (SlamGame.Instance.Match.MyPlayer.GetAbilityLevel (Tricks.ABILITY_STREAKY) > 0)
            {
                if (myFeverActive)
                {
                    EndFever();
                }
                else
                {
                    myFeverScore -= 10.0f;
                }
            }
        }

        public bool GetIsActive()
        {
            return myFeverActive;
        }

        public bool GetTimeToEndFever()
        {
            return myTimeToEndFever;
        }

        public void SetTimeToEndFever(bool aBool)
        {
            myTimeToEndFever = aBool;
        }

        public void BlockPenalty()
        {
            if (myFeverActive)
            {
                int streakyLevel = SlamGame.Instance.Match.MyPlayer.GetAbilityLevel (Tricks.ABILITY_STREAKY);
                // With streaky a blocked shot ends the fever; without it the fever is shortened by
                // 0.25 seconds. Outside fever the 25-point loss applies at any ability level.
                if ( streakyLevel > 0 )
                {
                    EndFever();
                }
                else
                {
                    myFeverTimer += 0.25f;
                }
            }
            else
            {
                myFeverScore -= 25.0f;
            }
        }
    }
}
