/*
 * Loads and plays the game's audio: one-shot effects, spoken announcements, looping background
 * music, an intro commentary clip and a looping battle sound. LoadContent must run before anything
 * plays. Update must be called each frame, because it starts queued voices, advances music
 * crossfades and volume ramps, and counts down voice cooldowns. Music, effects and voices are each
 * scaled by a player option through (option - 1) / 10, so an option of 1 mutes and 11 gives full
 * volume. UpdateBattleNoise runs separately, from the distance stored in NearestBattle.
 */
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework;


namespace Relativity
{
    public class SoundManager
    {



        #region sound definitions

        public const float BATTLE_FULL_RANGE = 20; // within this we can start the battle-at-planet sound
        public const float BATTLE_OUTER_RANGE = 100; // outside of this we don't fade the sound

        #region sfx

        /// <summary>
        /// Size of sfxs; the SFX_ indices below run from 0 to 13.
        /// </summary>
        public const int NUM_SFX = 14;
		
		public const int SFX_BATTLE = 0;
		
		public const int SFX_BOMB = 1;
		
		public const int SFX_DEFLASER = 2;
		
		public const int SFX_FANFARE = 3;
		
		public const int SFX_LASERHIT = 4;
		
		public const int SFX_NEGATIVE = 5;
		
		public const int SFX_PLANETEXPLOSION = 6;
		
		public const int SFX_POSITIVE = 7;
		
		public const int SFX_ENGINEFIRING = 8;
		
		public const int SFX_SHIPEXPLOSION = 9;
		
		public const int SFX_SHIPLASER= 10;
		
		public const int SFX_OPEN = 11;
		
		public const int SFX_CLOSE = 12;
		
		public const int SFX_SLOWDOWN = 13;
		
		#endregion

		#region speech

		/// <summary>
		/// Only the first 13 voices have names; LoadContent loads indices 13 to 30 by number.
		/// </summary>
		public const int NUM_VOICES = 31;

		public const int VOICE_UNAVAIL = 0;
		public const int VOICE_INVENTED = 1;
		public const int VOICE_TRIALOVER = 2;
		public const int VOICE_INVENTNEXT = 3;
		public const int VOICE_SQUISHIANSTAKEN = 4;
		public const int VOICE_UNDERATTACK = 5;
		public const int VOICE_TRY = 6;
		public const int VOICE_SETTLED = 7;
		public const int VOICE_SETTLED10 = 8;
		public const int VOICE_SETTLED20 = 9;
		public const int VOICE_SQUISHDESTROYED = 10;
		public const int VOICE_NOTENOUGH = 11;
		public const int VOICE_SHIPLAUNCHED = 12;

		#endregion

        #endregion

        #region Fields

        /// <summary>
        /// Music tracks are addressed by number from 1, so track n lives at index n - 1.
        /// </summary>
        SoundEffect[] background = new SoundEffect[3];
        SoundEffect[] sfxs = new SoundEffect[NUM_SFX];
        SoundEffect[] voices = new SoundEffect[NUM_VOICES];
		/// <summary>
		/// Cooldown in seconds that a voice must wait after being queued before it can be queued
		/// again.
		/// </summary>
		float[] voiceDelays = new float[NUM_VOICES];
		/// <summary>
		/// Remaining cooldown per voice; a negative value means the voice can be queued.
		/// </summary>
		float[] voiceTimers = new float[NUM_VOICES];

        public const int VOICE_QUEUE_LENGTH = 3;
        public const int VOICE_ALIEN = 10;

		/// <summary>
		/// First-in, first-out list of voice indices waiting to play, holding up to three;
		/// voiceQueueLength counts the filled entries.
		/// </summary>
		int[] voiceQueue = new int[VOICE_QUEUE_LENGTH];

		int voiceQueueLength = 0;
		/// <summary>
		/// Seconds left before the next queued voice may start; each voice is followed by a
		/// five-second gap.
		/// </summary>
		float voiceCountdown = 0;
		

        #region private playing sounds

		/// <summary>
		/// Track playing and track wanted; they differ only while a crossfade is pending.
		/// </summary>
		int playingBackIdx = 0;
		int requestedBackIdx = 0;
		/// <summary>
		/// Fade progress, counting down from totalFadeTime; -1 means no fade is running.
		/// </summary>
		float currFadetime = -1;
		float totalFadeTime = -1;

		float requestedVolume = .6f;
		float playingVolume = .6f;
		/// <summary>
		/// Target of a gradual music volume change, or -1 when none is pending.
		/// </summary>
		float changeVolume = -1;



        /// <summary>
        /// Distance to the nearest battle, as set by the caller; the starting 10000 lies beyond the
        /// outer range, so the battle sound stays off.
        /// </summary>
        float nearestBattle;

        SoundEffectInstance playingCommentry = null;
        SoundEffectInstance playingBackground = null;
        SoundEffectInstance playingBattle = null;
        SoundEffectInstance playingVoice = null;
        #endregion
		
		#endregion
		
		#region Properties

		public SoundEffect[] Sfxs
		{
			get { return sfxs; }
			set { sfxs = value; }
		}

        public float NearestBattle
        {
            get { return nearestBattle; }
            set { nearestBattle = value; }
        }

        public SoundEffectInstance PlayingBackground
        {
            get { return playingBackground; }
        }


		#endregion
		
		#region Constructors

		public SoundManager()
		{
			voiceQueueLength = 0;
			voiceCountdown = 0;
			
			playingBackIdx = 0;
			requestedBackIdx = 0;
			currFadetime = -1;
			totalFadeTime = -1;
			playingVolume = .6f;
			requestedVolume = .6f;
			changeVolume = -1;
            nearestBattle = 10000;
            playingBattle = null;
		}
		#endregion

		public void LoadContent() // execute after the Contents Manager is initialised
		{
			voices[VOICE_UNAVAIL] = RelativityGame.TheGame.Content.Load<SoundEffect>(@"Content/Sounds/Voices/voice0unavail");
			voices[VOICE_INVENTED] = RelativityGame.TheGame.Content.Load<SoundEffect>(@"Content/Sounds/Voices/voice1invented");
			voices[VOICE_TRIALOVER] = RelativityGame.TheGame.Content.Load<SoundEffect>(@"Content/Sounds/Voices/voice2building");
			voices[VOICE_INVENTNEXT] = RelativityGame.TheGame.Content.Load<SoundEffect>(@"Content/Sounds/Voices/voice3inventnext");
			voices[VOICE_SQUISHIANSTAKEN] = RelativityGame.TheGame.Content.Load<SoundEffect>(@"Content/Sounds/Voices/voice4squishianstaken");
			voices[VOICE_UNDERATTACK] = RelativityGame.TheGame.Content.Load<SoundEffect>(@"Content/Sounds/Voices/voice5underattack");				
			voices[VOICE_TRY] = RelativityGame.TheGame.Content.Load<SoundEffect>(@"Content/Sounds/Voices/voice6try");
			voices[VOICE_SETTLED] = RelativityGame.TheGame.Content.Load<SoundEffect>(@"Content/Sounds/Voices/voice7settled");
			voices[VOICE_SETTLED10] = RelativityGame.TheGame.Content.Load<SoundEffect>(@"Content/Sounds/Voices/voice8settled10");
			voices[VOICE_SETTLED20] = RelativityGame.TheGame.Content.Load<SoundEffect>(@"Content/Sounds/Voices/voice9settled20");
			voices[VOICE_SQUISHDESTROYED] = RelativityGame.TheGame.Content.Load<SoundEffect>(@"Content/Sounds/Voices/voice10alien");
			voices[VOICE_NOTENOUGH] = RelativityGame.TheGame.Content.Load<SoundEffect>(@"Content/Sounds/Voices/voice11settled2");
			voices[VOICE_SHIPLAUNCHED] = RelativityGame.TheGame.Content.Load<SoundEffect>(@"Content/Sounds/Voices/voice12settled3");
			                                                   
			voices[13] = RelativityGame.TheGame.Content.Load<SoundEffect>(@"Content/Sounds/Voices/voice13settled4");
			voices[14] = RelativityGame.TheGame.Content.Load<SoundEffect>(@"Content/Sounds/Voices/voice14settled5");
			voices[15] = RelativityGame.TheGame.Content.Load<SoundEffect>(@"Content/Sounds/Voices/voice15settled6");
			voices[16] = RelativityGame.TheGame.Content.Load<SoundEffect>(@"Content/Sounds/Voices/voice16settled7");
			voices[17] = RelativityGame.TheGame.Content.Load<SoundEffect>(@"Content/Sounds/Voices/voice17settled8");
			voices[18] = RelativityGame.TheGame.Content.Load<SoundEffect>(@"Content/Sounds/Voices/voice18settled9");

			voices[19] = RelativityGame.TheGame.Content.Load<SoundEffect>(@"Content/Sounds/Voices/voice19alien10");
			voices[20] = RelativityGame.TheGame.Content.Load<SoundEffect>(@"Content/Sounds/Voices/voice20alien11");
			voices[21] = RelativityGame.TheGame.Content.Load<SoundEffect>(@"Content/Sounds/Voices/voice21alien12");
			voices[22] = RelativityGame.TheGame.Content.Load<SoundEffect>(@"Content/Sounds/Voices/voice22alien13");
			voices[23] = RelativityGame.TheGame.Content.Load<SoundEffect>(@"Content/Sounds/Voices/voice23alien14");
			voices[24] = RelativityGame.TheGame.Content.Load<SoundEffect>(@"Content/Sounds/Voices/voice24alien15");
			voices[25] = RelativityGame.TheGame.Content.Load<SoundEffect>(@"Content/Sounds/Voices/voice25alien16");
			voices[26] = RelativityGame.TheGame.Content.Load<SoundEffect>(@"Content/Sounds/Voices/voice26alien17");
			voices[27] = RelativityGame.TheGame.Content.Load<SoundEffect>(@"Content/Sounds/Voices/voice27alien18");
			voices[28] = RelativityGame.TheGame.Content.Load<SoundEffect>(@"Content/Sounds/Voices/voice28alien19");
			voices[29] = RelativityGame.TheGame.Content.Load<SoundEffect>(@"Content/Sounds/Voices/voice29alien20");
			voices[30] = RelativityGame.TheGame.Content.Load<SoundEffect>(@"Content/Sounds/Voices/voice30alien21");

			// Every voice defaults to a five-second cooldown, and the named ones then get their
			// own values.
			for (int j = 0; j < NUM_VOICES; j++)
			{
				voiceDelays[j] = 5;
			}
			voiceDelays[0] = 3;  // resource types vary a fair bit
			voiceDelays[1] = 4;
			voiceDelays[2] = 10;
			voiceDelays[3] = 120;
			voiceDelays[4] = 10;
			voiceDelays[5] = 100;
			voiceDelays[6] = 100;
			voiceDelays[7] = 10;
			voiceDelays[8] = 10;
			voiceDelays[9] = 8;
			voiceDelays[10] = 6;
			voiceDelays[11] = 3;
			voiceDelays[12] = 5;

			for (int j = 0; j < NUM_VOICES; j++)
			{
				voiceTimers[j] = -1;
			}
			voiceTimers[VOICE_INVENTNEXT] = 120;  // 120 seconds before we notify somebody to build something, if they haven't done so yet
								   // I want it to start ticking when the new resource is created

			


			sfxs[SFX_BATTLE] = RelativityGame.TheGame.Content.Load<SoundEffect>(@"Content/Sounds/SFX/battleonplanet");
			sfxs[SFX_BOMB] = RelativityGame.TheGame.Content.Load<SoundEffect>(@"Content/Sounds/SFX/bomb");
			sfxs[SFX_DEFLASER] = RelativityGame.TheGame.Content.Load<SoundEffect>(@"Content/Sounds/SFX/deflasershot");
			sfxs[SFX_FANFARE] = RelativityGame.TheGame.Content.Load<SoundEffect>(@"Content/Sounds/SFX/fanfare");
			sfxs[SFX_LASERHIT] = RelativityGame.TheGame.Content.Load<SoundEffect>(@"Content/Sounds/SFX/laserhit");
			sfxs[SFX_NEGATIVE] = RelativityGame.TheGame.Content.Load<SoundEffect>(@"Content/Sounds/SFX/negative");
			sfxs[SFX_PLANETEXPLOSION] = RelativityGame.TheGame.Content.Load<SoundEffect>(@"Content/Sounds/SFX/planetexp");
			sfxs[SFX_POSITIVE] = RelativityGame.TheGame.Content.Load<SoundEffect>(@"Content/Sounds/SFX/positive");
			sfxs[SFX_ENGINEFIRING] = RelativityGame.TheGame.Content.Load<SoundEffect>(@"Content/Sounds/SFX/shipenginefiring");
			sfxs[SFX_SHIPEXPLOSION] = RelativityGame.TheGame.Content.Load<SoundEffect>(@"Content/Sounds/SFX/shipexp");
			sfxs[SFX_SHIPLASER] = RelativityGame.TheGame.Content.Load<SoundEffect>(@"Content/Sounds/SFX/shiplaser");
			sfxs[SFX_OPEN] = RelativityGame.TheGame.Content.Load<SoundEffect>(@"Content/Sounds/SFX/opendoor");
			sfxs[SFX_CLOSE] = RelativityGame.TheGame.Content.Load<SoundEffect>(@"Content/Sounds/SFX/closing");
			sfxs[SFX_SLOWDOWN] = RelativityGame.TheGame.Content.Load<SoundEffect>(@"Content/Sounds/SFX/slowdown");


            background[0] = RelativityGame.TheGame.Content.Load<SoundEffect>(@"Content/Sounds/BackgroundMusic01");
			background[1] = RelativityGame.TheGame.Content.Load<SoundEffect>(@"Content/Sounds/BackgroundMusic02"); // this one plays over the titles.		
			background[2] = RelativityGame.TheGame.Content.Load<SoundEffect>(@"Content/Sounds/BackgroundMusic02"); // shouldn't use this const
		}

		
	#region public methods


		public void ChangeVolume(float vol)
		{
			// Records a target for the music volume after scaling by the music option, e.g. option
			// 6 gives 0.5, so a request of 0.2 becomes 0.1; CheckBackgroundFade then moves the
			// volume there gradually.
			float v = (float)(RelativityGame.Options[0]-1) / 10;
			vol *= v;
			
			if(playingVolume != vol)
			{
				changeVolume = vol;
			}
		}


		public void PlaySFX(int effect, float vol)
		{
			// Effects play at once, scaled by the effects option.
			float v = (float)(RelativityGame.Options[1]-1) / 10;
			vol *= v;
			Sfxs[effect].Play(vol);
		}
		
		 public void PlayBackground(int idx, float fadetime, float vol)
	    { // fadetime is just a thing mostly intended for playing a special track over others
			//  so only gets passed when idx==1
			
			float v = (float)(RelativityGame.Options[0]-1) / 10;
			vol *= v;
			
			// this call is only done when a new planet resource is created, so we
			// can use the timer for slightly different purposes
			voiceTimers[VOICE_INVENTNEXT] = 120;
			
			// The timer reset above happens before this check, so it applies even with sound off.
			if(RelativityGame.SOUND_OFF)
			{
				return;
			}
			
			
			// With music already playing, nothing starts here. A request for the same track only
			// adjusts the volume and cancels any pending switch. A different track is recorded for
			// CheckBackgroundFade to fade out to over fadetime seconds.
			if(playingBackground != null)
			{
				if(idx == playingBackIdx)
				{
					if(playingVolume != vol)
					{
						changeVolume = vol;
					}
					totalFadeTime = -1;
					requestedBackIdx = idx;
					return;
				}
				totalFadeTime = fadetime;
				currFadetime = fadetime;
				
				requestedVolume = vol;
				requestedBackIdx = idx;
				return;
			}
				
			// The first track starts at the full requested volume, looping, with no fade.
			playingBackground = background[idx - 1].Play(vol, 0, 0, true);
			requestedBackIdx = idx;
			playingBackIdx = idx;
			playingVolume = vol;
			totalFadeTime = -1;
			
			
	   }

	   public void StopCommentry()
	   {
		   if (playingCommentry != null)
		   {
				playingCommentry.Stop();
				// Stop drops the instance, while Pause keeps it so Resume can continue it.
				playingCommentry = null;
		   }
	   }

		public void PauseCommentry()
	   {
		   if (playingCommentry != null)
		   {
			   playingCommentry.Pause();
		   }
	   }

		public void ResumeCommentry()
		{
		    if (playingCommentry != null)
		    {
		        playingCommentry.Resume();
		    }
	    }
		
			public void PlayIntro(int idx)
        {
			// Any running commentary stops before the SOUND_OFF check, so a call with sound off
			// still silences it.
			StopCommentry();
			
			if(RelativityGame.SOUND_OFF)
			{
				return;
			}
			
			float v = (float)(RelativityGame.Options[2]-1) / 10;
			// The clip is looked up through the content manager on each call and played once, not
			// looped.
			SoundEffect intro = RelativityGame.TheGame.Content.Load<SoundEffect>(@"Content/Sounds/Commentry/intro" + idx);
			playingCommentry = intro.Play(.6f * v, 0, 0, false);
        }
		
		public void RequestVoice(int idx)
		{
            // Announcements are suppressed when ActionAllowed(5, 1) is false, except
            // VOICE_UNAVAIL.
            if (!RelativityGame.CurrentFlowController.ActionAllowed(5, 1) && idx != VOICE_UNAVAIL)
            {
                return;
            }
			
			// A voice that is still cooling down, or that arrives at a full queue, is dropped, not
			// deferred. The cooldown starts at queue time, so VOICE_UNAVAIL, with its three-second
			// delay, is queued at most once every three seconds.
			if(voiceTimers[idx] < 0 && voiceQueueLength < VOICE_QUEUE_LENGTH)
			{
				voiceQueue[voiceQueueLength] = idx;
				voiceQueueLength++;
				voiceTimers[idx] = voiceDelays[idx];
			}

			// The negative effect plays on every VOICE_UNAVAIL request, even when the voice itself
			// was dropped.
			if(idx == VOICE_UNAVAIL)
			{
				RelativityGame.SoundManager.PlaySFX(SFX_NEGATIVE, .1f);
			}
		}
		
		public void CheckVoiceQueue(GameTime gameTime)
		{
			float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;
			// After a voice starts, the queue waits five seconds. Once the countdown has run out
			// it stays there, so a new request plays on the next call.
			if(voiceCountdown > 0)
			{
				voiceCountdown -= dt;
				return;
			}
			
			if(voiceQueueLength < 1)
			{
				return;
			}
			if(playingVoice != null)
			{
			   // A voice that is still playing is cut off when the next one starts.
			   playingVoice.Stop();
			}
			float v = (float)(RelativityGame.Options[2]-1) / 10;
			playingVoice = voices[voiceQueue[0]].Play(.6f * v);
			voiceQueueLength--;
			voiceCountdown = 5;
			
			// Shift the rest forward, e.g. a queue of [5,7,3] plays 5 and leaves [7,3].
			for(int j = 0; j < voiceQueueLength; j++)
			{
				voiceQueue[j] = voiceQueue[j+1];
			}
			
		}

		public void CheckBackgroundFade(GameTime gameTime)
		{
		  if(RelativityGame.SOUND_OFF)
			{
				return;
			}
			
			float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;
			// requestedBackIdx only moves away from playingBackIdx in PlayBackground while a track
			// is already playing, so playingBackground is set here.
			if(requestedBackIdx != playingBackIdx)
			{
				// crossfade to new track
				currFadetime -= dt;
				if(currFadetime < 0)
				{
					
					// The old track stops and the new one starts almost silent. It then fades in
					// over 2 seconds for track 1 and 0.5 seconds otherwise, and any pending volume
					// ramp is dropped.
					playingBackground.Stop();
					playingBackground = background[requestedBackIdx-1].Play(.00001f, 0, 0, true);
					playingBackIdx = requestedBackIdx;
					playingVolume = requestedVolume;
					totalFadeTime = -1;
					changeVolume = -1;
					if(requestedBackIdx == 1)
					{
						totalFadeTime = 2;					
					}
					else
					{
						totalFadeTime = .5f;
					}
					currFadetime = totalFadeTime;
					return;
				}
				// Linear fade-out, e.g. a volume of 0.6 with 1 of 2 seconds left plays at 0.3.
				playingBackground.Volume = (playingVolume * currFadetime)/(totalFadeTime);
				return;
			}
			
			if(totalFadeTime > 0)
			{// on the first track, want to fade in
				currFadetime -= dt;
				if(currFadetime < 0)
				{
					
					playingBackground.Volume = playingVolume;
					changeVolume = -1;
					totalFadeTime = -1;
					return;
				}
			 // Linear fade-in, e.g. halfway through a 0.5-second fade plays at half of
			 // playingVolume.
			 playingBackground.Volume = (playingVolume * (totalFadeTime - currFadetime))/(totalFadeTime);
				return;
			}
			
			
			
			// This runs only when no fade is running. The volume moves toward changeVolume by at
			// most 0.2 per second and snaps to the target once within one step, e.g. going from
			// 0.6 to 0.1 takes 2.5 seconds.
			if(changeVolume >= 0)
			{
				
				float delta = changeVolume - playingVolume;
				float pdelta = .2f * dt;
				if(delta < pdelta && delta > -pdelta)
				{
					playingVolume= changeVolume;
					changeVolume = -1;
				}
				else
				{
					if(delta < 0)
					{
						delta = -pdelta;
					}
					else
					{
						delta = pdelta;
					}
					
					playingVolume += delta;
				}
				
				playingBackground.Volume = playingVolume;
			}
			
						
		}
		
        /// <summary>
        /// Call this function every update.
        /// </summary>
		public void Update(GameTime gameTime)
		{
			// Voices and music are handled before the cooldowns tick down.
			CheckVoiceQueue(gameTime);
			CheckBackgroundFade(gameTime);
			
			float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;
			for(int j = 0; j < NUM_VOICES; j++)
			{
				// A timer stops once it is negative, which marks the voice as ready again.
				if(voiceTimers[j] >= 0)
				{
					voiceTimers[j] -= dt;
				}
			}
			
			
			
		}

        public void UpdateBattleNoise()
        {
            float desiredBattleFade = -1;

            // Full volume within 20, with a linear falloff out to 100, e.g. a distance of 60 gives
            // (100-60)/80 = 0.5, played at 0.4 × 0.5 = 0.2.
            if (nearestBattle < BATTLE_FULL_RANGE)
            {
                desiredBattleFade = 1;
            }
            else if (nearestBattle < BATTLE_OUTER_RANGE)
            {
                desiredBattleFade = (BATTLE_OUTER_RANGE - nearestBattle) / (BATTLE_OUTER_RANGE - BATTLE_FULL_RANGE);
            }


            // MUTE?
            if ((RelativityGame.MainScreen.Flags & RelativityScreen.Flag_Paused) != 0)
            {
                // Pausing forces a fade of zero, which stops the loop below.
                desiredBattleFade = 0;
            }

            // Below 0.01, which is about distance 99.2 and beyond, the loop is stopped and
            // released rather than left playing quietly.
            if (desiredBattleFade > .01f)
            {
                if (playingBattle == null)
                {
                    playingBattle = sfxs[SFX_BATTLE].Play(.4f * desiredBattleFade, 0, 0, true);
                }
                else
                {
                    playingBattle.Volume = .4f * desiredBattleFade;
                }
            }
            else
            {
                if (playingBattle != null)
                {
                    playingBattle.Stop();
                    playingBattle = null;
                }
            }
        }

	#endregion
    }
	
	
	
	
}
