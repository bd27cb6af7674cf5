/*
 * Ship models a craft that waits docked on a planet, is launched into galaxy 0, flies by
 * thumbstick or by autopilot, and leaves play by docking, settling or attacking a planet, burning
 * up, running dry, running out of time or being shot. Launched turns the four upgrade levels into
 * engine, fuel, lifespan, laser and shield values, and Launch moves the ship from the planet's
 * docked list into the heavy-object list. Each Update runs UpdateAutoPilot when it is enabled,
 * then the base physics, then cooldowns counted in proper time (game time divided by gamma). Every
 * thrust, manual or automatic, goes through AccelInDirection, which spends fuel and lifespan and
 * queues acceleration into externalAccel. SaveObjectData and LoadObjectData share one fixed field
 * order, and FixLinks turns the saved link indices back into objects.
 */
#region Using Statements
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

namespace Relativity{
	public class Ship : Object {
		
		/// <summary>
		/// Values for shipType. In PlanetCollision only PlayerShip ships can dock, settle or
		/// attack; any other type burns up on contact. Wave ships ignore projectiles and turn into
		/// a wave when launched, Bomb ships detonate when their time runs out, and Wormhole ships
		/// lay a linked pair of wormholes.
		/// </summary>
		public const int ShipType_PlayerShip = 0;
		public const int ShipType_Wave = 1;
		public const int ShipType_Bomb = 2;
		public const int ShipType_Wormhole = 3;
		
		private string name;
		private string info;
		/// <summary>
		/// Autopilot destination planet. When it is null while on autopilot,
		/// CheckRemovedDefenceDrone treats the ship as one of the owner's defence drones, and
		/// UpdateAutoPilot steers to targetPos instead.
		/// </summary>
		private ObjectLink targetPlanet;
		/// <summary>
		/// Point the autopilot heads for. UpdateAutoPilot overwrites it with the target planet's
		/// position whenever a planet is targeted.
		/// </summary>
		protected Vector2 targetPos;
		protected float targetSpeed;
		/// <summary>
		/// Countdown in seconds. While it is positive, UpdateAutoPilot shrinks the point-target
		/// arrival radius from 30 to 6.
		/// </summary>
		protected float strictTimer;
		protected Planet dockedWith;
		/// <summary>
		/// Links exposed for a planet's docked-ship list; this class only stores them through the
		/// properties.
		/// </summary>
		protected Ship nextDocked;
		protected Ship previousDocked;
		protected float enginePower;
		/// <summary>
		/// Seconds per emitted particle at full alignment with the ship's heading; the three timers
		/// below accumulate elapsed time and are drained once per particle in AddParticlesForBoost.
		/// </summary>
		protected float mainBoostParticleRate;
		protected float otherBoostParticleRate;
		protected float mainBoostParticleTimer;
		protected float reverseBoostParticleTimer;
		protected float sideBoostParticleTimer;
		/// <summary>
		/// AccelInDirection drains fuel by thrust magnitude times proper seconds times
		/// fuelConsumptionPerSec; below zero the ship is out of fuel.
		/// </summary>
		protected float fuelCapacity;
		protected float fuel;
		protected float fuelConsumptionPerSec;
		/// <summary>
		/// Lifespan in proper seconds. timeRemaining only counts down inside AccelInDirection, so a
		/// ship that never thrusts never ages.
		/// </summary>
		protected float timeSpan;
		protected float timeRemaining;
		/// <summary>
		/// Cooldowns for the button wave and the fanfare, counted down in proper time by Update; a
		/// value of zero or less means ready.
		/// </summary>
		protected float timeToNextWave;
		protected float timeToNextFanfare;
		/// <summary>
		/// Landing speed limit factor: a ship hitting a planet faster than 30 + this * enginePower
		/// burns up, e.g. 30 + 0.4 * 40 = 46.
		/// </summary>
		protected float maxEntryVelocityPerPower;
		/// <summary>
		/// Seconds until the next shot is allowed; ShootInDirection resets it from
		/// timeBetweenShots.
		/// </summary>
		protected float shootTimer;
		protected float timeBetweenShots;
		protected float laserPower;
		protected float fullShield;
		protected float currentShield;
		/// <summary>
		/// Upgrade levels, each 0 to 3 in the switches of Launched; a value outside that range
		/// leaves the previous stats in place.
		/// </summary>
		protected int enginesLevel;
		protected int lasersLevel;
		protected int shipShieldingLevel;
		protected int lifespanLevel;
		/// <summary>
		/// Incremented by each Launched; CreateInfoString picks its text tier from it.
		/// </summary>
		protected int voyages;
		protected bool onAutoPilot;
		protected bool autoPilotMenuOpen;
		/// <summary>
		/// Remaining distance to the target as last recorded during the speeding-up half of an
		/// autopilot trip; once the flown distance plus an offset passes it, ships with
		/// enginesLevel below 2 start braking.
		/// </summary>
		protected float autoPilotAccelDist;
		protected Vector2 launchedPos;
		/// <summary>
		/// Unit steering direction, recomputed every updateAutoDirectionEvery seconds and bent
		/// around obstacles.
		/// </summary>
		protected Vector2 autoPlanetDir;
		protected float updateAutoDirectionEvery;
		protected float updateAutoTimer;
		protected int shipType;
		/// <summary>
		/// Keeps the engine loop sound playing while positive; each visible boost sets it to 0.2
		/// seconds.
		/// </summary>
		protected float shipBoostTimer;
		/// <summary>
		/// Set when an obstacle bent autoPlanetDir in the latest steering pass; cleared at the
		/// start of each pass.
		/// </summary>
		protected bool autoPilotAvoidingPlanet;
		/// <summary>
		/// The first wormhole laid by a Wormhole ship, waiting for its end; cleared once the end is
		/// laid.
		/// </summary>
		protected ObjectLink wormholeStart;
		private SoundEffectInstance shipBoostLoop;
		/// <summary>
		/// Set only by Destroy; BurnUp calls base.Destroy directly, so this stays false on that
		/// path.
		/// </summary>
		public bool bShipDestroyed;
		
		public ObjectLink TargetPlanet {
			set {
				targetPlanet = value;
			}
			
			get {
				return targetPlanet;
			}
		}
		
		public Vector2 TargetPos {
			set {
				targetPos = value;
			}
			
			get {
				return targetPos;
			}
		}
		
		public Vector2 LaunchedPos {
			set {
				launchedPos = value;
			}
			
			get {
				return launchedPos;
			}
		}
		
		public int ShipType {
			set {
				shipType = value;
			}
			
			get {
				return shipType;
			}
		}
		
		public float TargetSpeed {
			set {
				targetSpeed = value;
			}
			
			get {
				return targetSpeed;
			}
		}
		
		public float LaserPower {
			set {
				laserPower = value;
			}
			
			get {
				return laserPower;
			}
		}
		
		public float TimeBetweenShots {
			set {
				timeBetweenShots = value;
			}
			
			get {
				return timeBetweenShots;
			}
		}
		
		public float MaxEntryVelocityPerPower {
			set {
				maxEntryVelocityPerPower = value;
			}
			
			get {
				return maxEntryVelocityPerPower;
			}
		}
		
		public bool OnAutoPilot {
			set {
				onAutoPilot = value;
			}
			
			get {
				return onAutoPilot;
			}
		}
		
		public bool AutoPilotMenuOpen {
			set {
				autoPilotMenuOpen = value;
			}
			
			get {
				return autoPilotMenuOpen;
			}
		}
		
		public float FuelCapacity {
			set {
				fuelCapacity = value;
			}
			
			get {
				return fuelCapacity;
			}
		}
		
		public string Name {
			set {
				name = value;
			}
			
			get {
				return name;
			}
		}
		
		public string Info {
			set {
				info = value;
			}
			
			get {
				return info;
			}
		}
		
		public float TimeSpan {
			set {
				timeSpan = value;
			}
			
			get {
				return timeSpan;
			}
		}
		
		public float TimeRemaining {
			set {
				timeRemaining = value;
			}
			
			get {
				return timeRemaining;
			}
		}
		
		public float Fuel {
			set {
				fuel = value;
			}
			
			get {
				return fuel;
			}
		}
		
		public float EnginePower {
			set {
				enginePower = value;
			}
			
			get {
				return enginePower;
			}
		}
		
		public float FuelConsumptionPerSec {
			set {
				fuelConsumptionPerSec = value;
			}
			
			get {
				return fuelConsumptionPerSec;
			}
		}
		
		public Planet DockedWith {
			set {
				dockedWith = value;
			}
			
			get {
				return dockedWith;
			}
		}
		
		public Ship NextDocked {
			set {
				nextDocked = value;
			}
			
			get {
				return nextDocked;
			}
		}
		
		public Ship PreviousDocked {
			set {
				previousDocked = value;
			}
			
			get {
				return previousDocked;
			}
		}
		
		public int EnginesLevel {
			set {
				enginesLevel = value;
			}
			
			get {
				return enginesLevel;
			}
		}
		
		public int LasersLevel {
			set {
				lasersLevel = value;
			}
			
			get {
				return lasersLevel;
			}
		}
		
		public int Voyages {
			set {
				voyages = value;
			}
			
			get {
				return voyages;
			}
		}
		
		public int ShipShieldingLevel {
			set {
				shipShieldingLevel = value;
			}
			
			get {
				return shipShieldingLevel;
			}
		}
		
		public int LifespanLevel {
			set {
				lifespanLevel = value;
			}
			
			get {
				return lifespanLevel;
			}
		}
		
		public float CurrentShield {
			set {
				currentShield = value;
			}
			
			get {
				return currentShield;
			}
		}
		
		/// <summary>
		/// Defaults hold only until the first Launched call, which overwrites engine, fuel,
		/// lifespan, laser and shield values from the upgrade levels.
		/// </summary>
		public Ship(){
			speedModifier = 1.0f;
			gravityModifier = 8.0f;
			mass = 0.2f;
			radius = 3.0f;
			
			Type = ObjectType.Ship;
			dockedWith = null;
			
			enginePower = 30.0f;
			
			mainBoostParticleRate = 0.015f;
			otherBoostParticleRate = 0.03f;
			
			mainBoostParticleTimer = 0.0f;
			reverseBoostParticleTimer = 0.0f;
			sideBoostParticleTimer = 0.0f;
			
			maxEntryVelocityPerPower = 0.4f;
			
			// Negative so the button cooldown checks (<= 0) pass right away.
			timeToNextWave = -1;
			timeToNextFanfare = -1.0f;
			
			strictTimer = 0;
			
			fuelCapacity = 80;
			fuel = 80.0f;
			fuelConsumptionPerSec = 5.0f;
			
			timeRemaining = 35;
			timeSpan = 35;
			
			shootTimer = 0.0f;
			timeBetweenShots = 0.8f;
			
			// The name must be set before CreateInfoString runs, because the text starts with it.
			name = RelativityGame.TheGame.NameGenerator.CreateShipName(RelativityGame.GeneralRandom);
			
			enginesLevel = 0;
			lasersLevel = 0;
			shipShieldingLevel = 0;
			lifespanLevel = 0;
			
			laserPower = 0;
			fullShield = 500.0f;
			currentShield = 500.0f;
			
			autoPilotAccelDist = 0;
			
			voyages = 0;
			
			onAutoPilot = false;
			autoPilotMenuOpen = false;
			targetPlanet = new ObjectLink(null);
			
			// Runs after name, voyages and the upgrade levels are assigned, since the text is
			// built from all of them.
			CreateInfoString();
			shipType = ShipType_PlayerShip;
			
			autoPlanetDir = new Vector2(0.0f);
			updateAutoDirectionEvery = 0.1f;
			// Negative so the first autopilot update computes a steering direction at once.
			updateAutoTimer = -1;
			targetPos = new Vector2(0.1f, 0.1f);
			autoPilotAvoidingPlanet = false;
			
			wormholeStart = new ObjectLink(null);
			
			// Negative so no engine loop starts until a visible boost sets the timer.
			shipBoostTimer = -1.0f;
			bShipDestroyed = false;
		}
		
		/// <summary>
		/// Writes after the base data in a fixed order that LoadObjectData reads back line by line;
		/// adding, removing or reordering a field here needs the same change there, or every later
		/// value shifts.
		/// </summary>
		public override void SaveObjectData(StreamWriter sw){
			base.SaveObjectData(sw);
			
			RelativityGame.Write(sw, name);
			RelativityGame.Write(sw, launchedPos);
			RelativityGame.Write(sw, enginePower);
			
			RelativityGame.Write(sw, mainBoostParticleRate);
			RelativityGame.Write(sw, otherBoostParticleRate);
			RelativityGame.Write(sw, mainBoostParticleTimer);
			RelativityGame.Write(sw, reverseBoostParticleTimer);
			RelativityGame.Write(sw, sideBoostParticleTimer);
			
			RelativityGame.Write(sw, fuelCapacity);
			RelativityGame.Write(sw, fuel);
			RelativityGame.Write(sw, fuelConsumptionPerSec);
			RelativityGame.Write(sw, timeSpan);
			RelativityGame.Write(sw, timeRemaining);
			
			RelativityGame.Write(sw, maxEntryVelocityPerPower);
			
			RelativityGame.Write(sw, enginesLevel);
			RelativityGame.Write(sw, lasersLevel);
			RelativityGame.Write(sw, shipShieldingLevel);
			RelativityGame.Write(sw, lifespanLevel);
			
			RelativityGame.Write(sw, laserPower);
			RelativityGame.Write(sw, fullShield);
			RelativityGame.Write(sw, currentShield);
			
			RelativityGame.Write(sw, shipType);
			
			RelativityGame.Write(sw, targetSpeed);
			
			// Links are stored by index and resolved again in FixLinks after loading.
			RelativityGame.Write(sw, targetPlanet.Index);
			RelativityGame.Write(sw, onAutoPilot);
			RelativityGame.Write(sw, autoPilotAccelDist);
			
			RelativityGame.Write(sw, wormholeStart.Index);
			
			RelativityGame.Write(sw, targetPos);
		}
		
		/// <summary>
		/// Reads the values in the exact order SaveObjectData wrote them, one per line. Floats are
		/// parsed with the invariant culture; the integers and the boolean use Convert's default
		/// parsing.
		/// </summary>
		public override void LoadObjectData(StreamReader sr){
			base.LoadObjectData(sr);
			
			name = sr.ReadLine();
			launchedPos = RelativityGame.ReadVector2(sr);
			
			string line = sr.ReadLine();
			enginePower = (float)Convert.ToDouble(line, System.Globalization.CultureInfo.InvariantCulture);

			line = sr.ReadLine();
			mainBoostParticleRate = (float)Convert.ToDouble(line, System.Globalization.CultureInfo.InvariantCulture);
			
			line = sr.ReadLine();
			otherBoostParticleRate = (float)Convert.ToDouble(line, System.Globalization.CultureInfo.InvariantCulture);
			
			line = sr.ReadLine();
			mainBoostParticleTimer = (float)Convert.ToDouble(line, System.Globalization.CultureInfo.InvariantCulture);
			
			line = sr.ReadLine();
			reverseBoostParticleTimer = (float)Convert.ToDouble(line, System.Globalization.CultureInfo.InvariantCulture);
			
			line = sr.ReadLine();
			sideBoostParticleTimer = (float)Convert.ToDouble(line, System.Globalization.CultureInfo.InvariantCulture);
			
			line = sr.ReadLine();
			fuelCapacity = (float)Convert.ToDouble(line, System.Globalization.CultureInfo.InvariantCulture);
			
			line = sr.ReadLine();
			fuel = (float)Convert.ToDouble(line, System.Globalization.CultureInfo.InvariantCulture);
			
			line = sr.ReadLine();
			fuelConsumptionPerSec = (float)Convert.ToDouble(line, System.Globalization.CultureInfo.InvariantCulture);
			
			line = sr.ReadLine();
			timeSpan = (float)Convert.ToDouble(line, System.Globalization.CultureInfo.InvariantCulture);
			
			line = sr.ReadLine();
			timeRemaining = (float)Convert.ToDouble(line, System.Globalization.CultureInfo.InvariantCulture);
			
			line = sr.ReadLine();
			maxEntryVelocityPerPower = (float)Convert.ToDouble(line, System.Globalization.CultureInfo.InvariantCulture);
			
			line = sr.ReadLine();
			enginesLevel = Convert.ToInt32(line);
			
			line = sr.ReadLine();
			lasersLevel = Convert.ToInt32(line);
			
			line = sr.ReadLine();
			shipShieldingLevel = Convert.ToInt32(line);
			
			line = sr.ReadLine();
			lifespanLevel = Convert.ToInt32(line);
			
			line = sr.ReadLine();
			laserPower = (float)Convert.ToDouble(line, System.Globalization.CultureInfo.InvariantCulture);
			
			line = sr.ReadLine();
			fullShield = (float)Convert.ToDouble(line, System.Globalization.CultureInfo.InvariantCulture);
			
			line = sr.ReadLine();
			currentShield = (float)Convert.ToDouble(line, System.Globalization.CultureInfo.InvariantCulture);
			
			line = sr.ReadLine();
			shipType = Convert.ToInt32(line);
			
			line = sr.ReadLine();
			targetSpeed = (float)Convert.ToDouble(line, System.Globalization.CultureInfo.InvariantCulture);
			
			line = sr.ReadLine();
			targetPlanet.Index = Convert.ToInt32(line);
			
			line = sr.ReadLine();
			onAutoPilot = Convert.ToBoolean(line);
			
			line = sr.ReadLine();
			autoPilotAccelDist = (float)Convert.ToDouble(line, System.Globalization.CultureInfo.InvariantCulture);
			
			line = sr.ReadLine();
			wormholeStart.Index = Convert.ToInt32(line);			
			
			targetPos = RelativityGame.ReadVector2(sr);
			// Rebuilds the owner's defence drone count from loaded ships that are on autopilot
			// with a link index of 0; the count is not written by SaveObjectData.
			if(onAutoPilot && targetPlanet.Index == 0){
				RelativityGame.Gods[ownerGod].NumDefenceDrones++;
			}
			
			// info is not saved, so a loaded ship gets a freshly drawn, possibly different
			// description.
			CreateInfoString();
		}
		
		/// <summary>
		/// Turns the indices read in LoadObjectData back into object references before the base
		/// class resolves its own links.
		/// </summary>
		public override void FixLinks() {
			targetPlanet.FixLink();
			
			wormholeStart.FixLink();
			
			base.FixLinks();
		}
		
		/// <summary>
		/// Called when a docked ship is sent off. Each Speedster the owner has adds 20% engine
		/// power, capped at three, e.g. 2 Speedsters give 1.4, so level 1 engines give 90 * 1.4 =
		/// 126. Fuel and time are refilled last, after the capacities are chosen.
		/// </summary>
		public void Launched(){
			voyages++;
			int numSpeedsters = RelativityGame.Gods[ownerGod].CountSpeedster();
			if(numSpeedsters > 3){
				numSpeedsters = 3;
			}
			float appliedVelocityChange = 1 + 0.2f * numSpeedsters;
			switch(enginesLevel){
				case 0:
					fuelCapacity = 80;
					enginePower = 40*appliedVelocityChange;
					break;
				
				case 1:
					fuelCapacity = 150;
					enginePower = 90*appliedVelocityChange;
					break;
				
				case 2:
					fuelCapacity = 250;
					enginePower = 400*appliedVelocityChange;
					break;
				
				case 3:
					fuelCapacity = 100000;
					enginePower = 400*appliedVelocityChange;
					break;
			}
			
			// Lifespan levels 0 and 1 both give 35 seconds.
			switch(lifespanLevel){
				case 0:
				case 1:
					timeSpan = 35;
					break;
				
	 			case 2:
					timeSpan = 80;
					break;
				
				case 3:
					timeSpan = 10000000;
					break;
			}
			
			// Level 0 leaves laserPower at 0, so ShootInDirection never fires for this ship.
			switch(lasersLevel){
				case 0:
					laserPower = 0;
					timeBetweenShots = 15.0f;
					break;
				
				case 1:
					laserPower = 100;
					timeBetweenShots = 1.2f;
					break;
				
				case 2:
					laserPower = 300;
					timeBetweenShots = 0.5f;
					break;
				
				case 3:
					laserPower = 500;
					timeBetweenShots = 0.25f;
					break;
				
			}
			
			// Both fullShield and currentShield are reset, so damage from an earlier voyage does
			// not carry over.
			switch(shipShieldingLevel){
				case 0:
					fullShield = 50;
					currentShield = 50;
					break;
				
				case 1:
					fullShield = 100;
					currentShield = 100;
					break;
				
				case 2:
					fullShield = 200;
					currentShield = 200;
					break;
				
				case 3:
					fullShield = 350;
					currentShield = 350;
					break;
			}
			
			fuel = fuelCapacity;
			timeRemaining = timeSpan;
		}
		
		/// <summary>
		/// Stops and drops the engine loop so it does not keep playing after the ship leaves play.
		/// </summary>
		public override void StopSounds(){
			if(shipBoostLoop != null){
				shipBoostLoop.Stop();
				shipBoostLoop = null;
			}
		}
		
		/// <summary>
		/// Owned ships take their god's map colour; a negative owner falls back to the base colour.
		/// </summary>
		public override Color GetMapColor() {
			if(ownerGod >= 0) {
				return RelativityGame.Gods[ownerGod].MapColour;
			}
			
			return base.GetMapColor();
		}
		
		/// <summary>
		/// Draws a label at x = 80, then one 15-pixel goldenrod dot per level spaced 25 pixels
		/// apart, and advances y by 64 in total for the next row.
		/// </summary>
		private void DrawLevel(SpriteBatch spriteBatch, ref int y, string text, int level){
			int TextLeft = 80;
			Vector2 textPos = new Vector2(TextLeft, y);
			Vector2 textOrigin = new Vector2(0.0f, 0.0f);
		    
			spriteBatch.DrawString(RelativityGame.FontVedana14, text, textPos, Color.White,
			0f, textOrigin, 1.0f, SpriteEffects.None, 0.5f);
			
			y += 27;
			for(int Cntr = 0; Cntr < level; Cntr++){
				Rectangle destRect = new Rectangle(TextLeft + Cntr*25, y, 15, 15);
				spriteBatch.Draw(RelativityGame.DotImage, destRect, Color.Goldenrod);
			}
			
			y += 37;
		}
		
		/// <summary>
		/// Stacks the four upgrade rows starting at y = 80, so they land at 80, 144, 208 and 272.
		/// </summary>
		public void RenderSelectedHUD(SpriteBatch spriteBatch, GameTime gameTime) {
			int y = 80;
			DrawLevel(spriteBatch, ref y, "Engines", enginesLevel);
			DrawLevel(spriteBatch, ref y, "Lasers", lasersLevel);
			DrawLevel(spriteBatch, ref y, "Shields", shipShieldingLevel);
			DrawLevel(spriteBatch, ref y, "Lifespan", lifespanLevel);
		}
		
		/// <summary>
		/// Launches a docked autopilot ship. It does nothing unless the ship is docked on a player
		/// planet, on autopilot and not fading out.
		/// </summary>
		public void CheckForAutoPilotLaunch(){
		    
			if(dockedWith == null){
				return;
			}
			
			if(dockedWith.PlayerPlanet == null){
				return;
			}
	  		
			if(!onAutoPilot){
				return;
			}
			
			if(fadeOutTime > 0){
				return;
			}
			
			PlayerPlanet thePlayerPlanet = dockedWith.PlayerPlanet;
			if(thePlayerPlanet != null){
				// A player ship costs 100 population and needs more than 110, so at least 11 stays
				// behind, e.g. 111 leaves 11; the voice lines play only for god 0. Other ship
				// types skip both the cost and Launched.
				if(shipType == ShipType_PlayerShip){
					if(thePlayerPlanet.Population <= 110){
						if(ownerGod == 0){
							RelativityGame.SoundManager.RequestVoice(SoundManager.VOICE_NOTENOUGH);
						}
						return;
					}
					thePlayerPlanet.Population -= 100;
					
					Launched();
					
					if(ownerGod == 0){
						RelativityGame.SoundManager.RequestVoice(SoundManager.VOICE_SHIPLAUNCHED);
					}
				}
				
				thePlayerPlanet.UpdateShipLevels(this);
			}
			
			// Heads straight for the target planet, or in a random direction when there is none;
			// the random point's X and Z become the 2D X and Y.
			Vector2 initdir = new Vector2(0, 0);
			if(targetPlanet.Object != null){
				initdir = targetPlanet.Object.Position - dockedWith.Position;
			}
			else{
				Vector3 randDir = RandomPointOnCircle();
				
				initdir.X = randDir.X;
				initdir.Y = randDir.Z;
			}
			
			initdir.Normalize();
			Launch(initdir, 1);
		}
		
		/// <summary>
		/// Places the ship 1.2 times the combined radii from the planet's centre along dir, e.g.
		/// radii 20 and 3 give 27.6. Adding the planet's velocity makes speed relative to the
		/// planet. The ship joins the heavy-object list before it leaves the docked list, and
		/// height and acceleration are computed at once for the new spot.
		/// </summary>
		public void Launch(Vector2 dir, float speed){
			velocity = dir * speed;
			position = dockedWith.Position + dir*1.2f*(dockedWith.Radius + Radius);
			
			velocity += dockedWith.Velocity;
			
			launchedPos = position;
			
			RelativityGame.Galaxies[0].AddHeavyObject(this);
			Planet P = dockedWith;
			P.RemoveDockedShip(this);
			// Tells the planet when its last docked ship left while attackers are still present.
			if(P.DockedListHead == null && P.AttackListHead != null){
				P.RemovedLastDefender();
			}
			CalculateHeightAndAccel(RelativityGame.Galaxies[0].HeavyObjectListHead);
		}
		
		/// <summary>
		/// Fires at nearestEnemyObject when the ship has lasers. checkRadius is set here for later
		/// enemy searches: 160 normally, and for god 1 ships 240 above speed 22, else 170.
		/// </summary>
		public void UpdateAutoShoot(GameTime gameTime){
			if(LaserPower > 0){
				checkRadius = 160.0f;
				
				float speed = Velocity.Length();
				if(ownerGod == 1){
				    if(speed > 22.0f){
				        checkRadius = 240.0f;
					}else{
					    checkRadius = 170.0f;
					}
				}
				
				if(nearestEnemyObject == null){
				    return;
				}
				
			    Vector2 delta = nearestEnemyObject.Position - position;
			    delta.Normalize();
				
				// Above level 1, shots lead the target using a light-speed projectile; lower
				// levels aim at its current position.
				if(lasersLevel > 1){
				    delta = RelativityGame.CalculateProjectileDirection(nearestEnemyObject, position, SPEED_OF_LIGHT);
				}
				
				ShootInDirection(delta);

				// Clears the enemy and the distance after every attempt, even one blocked by the
				// cooldown, so the next search starts fresh.
				distToObject = 10000000.0f;
				nearestEnemyObject = null;
			}
		}
		
		/// <summary>
		/// Steers an autopilot ship toward its target planet or point through AccelInDirection,
		/// avoiding stars, black holes and planets, braking in the second half of the trip and
		/// shooting each update. Fading ships are left alone.
		/// </summary>
		public void UpdateAutoPilot(Object objectListHead, GameTime gameTime){
			if(fadeOutTime > 0){
				return;
			}
			
			float elapsedSecs = (float)gameTime.ElapsedGameTime.TotalSeconds;
			float maxInitForceVelocity = 15;
			float minInitForceVelocity = 10;
			
			Vector2 targetPlanetPos = targetPos;
			bool updatePlanet = false;
			if(targetPlanet.AsPlanet() != null){
				targetPlanetPos = targetPlanet.AsPlanet().Position;
				targetPos = targetPlanetPos;
				if(targetPlanet.AsPlanet().FadeOutTime > 0){
					updatePlanet = true;
				}
			}else if(targetPlanet.Index > 0){
				updatePlanet = true; //Planet has changed owner
			}
			
			// Picks a random planet of the owner, or of god 0 when the owner has none.
			if(updatePlanet){
				int god = ownerGod;
				if(RelativityGame.Gods[god].NumPlanets == 0){
					god = 0;
				}
				int planet = RelativityGame.GeneralRandom.Next(0, RelativityGame.Gods[god].NumPlanets);
				
				targetPlanet = new ObjectLink(RelativityGame.Gods[god].Planets[planet]);
				targetPlanetPos = targetPlanet.AsPlanet().Position;
				targetPos = targetPlanetPos;
			}
			
			Vector2 planetdir = targetPlanetPos - position;
			float distanceToTarget = planetdir.Length();
			
			// The steering direction and obstacle avoidance are recomputed only every
			// updateAutoDirectionEvery seconds (0.1), not every update.
			updateAutoTimer -= elapsedSecs;
			if(updateAutoTimer < 0){
				autoPilotAvoidingPlanet = false;
				updateAutoTimer = updateAutoDirectionEvery;
				// Avoids normalising a zero vector when the ship sits on its target.
				if(distanceToTarget < 0.000001f){
					autoPlanetDir = new Vector2(0.1f, 0.1f);
				}else{
					autoPlanetDir = planetdir;
					autoPlanetDir.Normalize();
				}
				
				// Stars are avoided within 120 units by a 50-unit margin, black holes within 1000
				// by 100, and planets within 70 by 20. Ranges double above enginesLevel 1, and
				// other object types are ignored.
				for(Object O = objectListHead; O != null; O = O.Next){
					bool avoid = false;
					float avoidRange = 120.0f;
				    float avoidDistance = 50.0f;
			        
					if(O.Type == ObjectType.Star){
						avoid = true;
					}
					
					if(O.Type == ObjectType.BlackHole){
						avoid = true;
						avoidRange = 1000.0f;
						avoidDistance = 100;
					}
					
					if(O.Type == ObjectType.Planet){
						avoid = true;
						avoidRange = 70;
						avoidDistance = 20;
					}
					if(enginesLevel > 1){
						avoidRange *= 2;
					}
					
			        if(avoid){
						Vector2 deltaDir = O.Position - position;
						float distance = deltaDir.Length();
						if(distance < avoidRange){
						    // Only obstacles nearer than the target count, unless the target is a
						    // point. The strict less-than means a target planet, at exactly
						    // distanceToTarget, is never steered around.
						    if(distance < distanceToTarget || targetPlanet.Object == null){
							    // Within 30 of a point target, the ship flees straight away from
							    // any obstacle inside its margin, once per pass.
							    if(targetPlanet.Object == null && distanceToTarget < 30 && !autoPilotAvoidingPlanet){
								    if(distance < avoidDistance){
									    autoPilotAvoidingPlanet = true;
									    autoPlanetDir = -deltaDir;
									    autoPlanetDir.Normalize();
								    }
							    }else{
							        // Otherwise, for an obstacle ahead (positive dot), ev is its
							        // sideways offset from the path line. If that offset is under
							        // the margin, the ship aims for the point one margin away from
							        // the obstacle's centre on the side the path already passes.
							        float dot = Vector2.Dot(deltaDir, autoPlanetDir);
							        if(dot > 0.0f){
							            Vector2 ev = deltaDir - autoPlanetDir * dot;
							            float evLength = ev.Length();
							            if(evLength < avoidDistance){
								            autoPilotAvoidingPlanet = true;
								            ev.Normalize();
								            autoPlanetDir = O.Position - ev*avoidDistance;
								            autoPlanetDir -= position;
								   			autoPlanetDir.Normalize();
								        }
							        }
								}
							}
						}
					}
				}
			}
			

			// Below 55% fuel the ship counts as refuelling: it stops extending the speed-up phase
			// and only thrusts forward when slower than 10.
			float fromLaunch = (launchedPos - position).Length();
			float fu = fuel / fuelCapacity;
			bool refuelling = false;
			if(fu < 0.55f){
				refuelling = true;
			}
			
			float offSet = 20.0f;
			if(enginesLevel > 0){
				offSet = 70.0f;
			}
			// While the distance flown plus the offset is below the remaining distance, the
			// remaining distance is recorded. E.g. with 200 to go and offset 20, it stops updating
			// near 95 flown and 105 left; after that, 95 + 20 > 105 turns on braking for lower
			// engine levels.
			if(fromLaunch + offSet < distanceToTarget && !refuelling){
				autoPilotAccelDist = distanceToTarget;
			}
			
			bool accel = false;
			bool useAutoDir = true;
			
			Vector2 filtDir = autoPlanetDir;
			float badRun = 30.0f;
			bool useStrictTime = false;
			if(strictTimer > 0){
				badRun = badRun*0.2f;
				strictTimer -= elapsedSecs;
				useStrictTime = true;
			}
			
			// Splits the velocity into the sideways drift off the steering line (nVelocity) and
			// the speed along it (velPlus).
			Vector2 nVelocity = Velocity - autoPlanetDir * Vector2.Dot(autoPlanetDir, Velocity);
			float velPlus = Vector2.Dot(Velocity, autoPlanetDir);
			
			// Engines above level 1 brake within 120 of the target; lower levels brake after the
			// midpoint recorded in autoPilotAccelDist.
			bool useInitForce = false;
			if(enginesLevel > 1){
				if(distanceToTarget < 120){
					useInitForce = true;
				}
			}else if(fromLaunch + offSet > autoPilotAccelDist){
				useInitForce = true;
			}
			
			// In the braking phase, forward thrust stops above speed 10 along the line, and above
			// 15 the ship thrusts backwards.
			if(useInitForce && velPlus > minInitForceVelocity){
				useAutoDir = false;
				if(velPlus > maxInitForceVelocity){
					accel = true;
				}
			}
			
			// Arrival at a point target: within 30 units, or 6 while strictTimer runs. An avoiding
			// ship thrusts away and keeps the tight radius for 3 seconds; otherwise it brakes
			// against its velocity until the speed is at most enginePower * 0.005, e.g. 0.2 for
			// power 40.
			if(targetPlanet.Object == null && distanceToTarget < badRun){
				if(autoPilotAvoidingPlanet){
					strictTimer = 3;
					Vector3 accelDir = new Vector3(autoPlanetDir.X, 0, autoPlanetDir.Y);
					accelDir.Normalize();
					
					AccelInDirection(accelDir, gameTime);
				}else{
					if(velocity.Length() > enginePower*0.005f){
						Vector3 accelDir = -new Vector3(velocity.X, 0, velocity.Y);
						accelDir.Normalize();
						
						AccelInDirection(accelDir, gameTime);
					}
				}
						    
				UpdateAutoShoot(gameTime);
				return;
			}
			
			// Restarts the timer once it has expired, so outside the arrival zone the 6-unit
			// radius applies except in the single update where the timer runs out.
			if(!useStrictTime){
				strictTimer = 3;
			}
			
			// Priority: cancel sideways drift above 7, then brake, then cancel drift above 1 for
			// enginesLevel below 2, then thrust forward. The final zero-vector call still runs
			// AccelInDirection, so lifespan keeps draining without thrust.
			if(nVelocity.Length() > 7.0f){
				nVelocity.Normalize();
				
				Vector3 accelDir = new Vector3(-nVelocity.X, 0, -nVelocity.Y);
				accelDir.Normalize();
				
				AccelInDirection(accelDir, gameTime);
			}else if(accel){
				      
				Vector3 accelDir = new Vector3(filtDir.X, 0.0f, filtDir.Y);
				accelDir.Normalize();
				
				AccelInDirection(-accelDir, gameTime);
			}else if(nVelocity.Length() > 1.0f && enginesLevel < 2){
				nVelocity.Normalize();
				
				Vector3 accelDir = new Vector3(-nVelocity.X, 0, -nVelocity.Y);
				accelDir.Normalize();
				
				AccelInDirection(accelDir, gameTime);
			}else if(useAutoDir && (!refuelling || velPlus < minInitForceVelocity)){
				Vector3 accelDir = new Vector3(filtDir.X, 0.0f, filtDir.Y);
				accelDir.Normalize();
				
				AccelInDirection(accelDir, gameTime);
			}else{
				Vector3 accelDir = new Vector3(0,0,0);
				AccelInDirection(accelDir, gameTime);
			}
			
			UpdateAutoShoot(gameTime);
		}
		
		/// <summary>
		/// A paused screen skips everything, physics included.
		/// </summary>
		public override void Update(Object objectListHead, GameTime gameTime) {
			if((RelativityGame.MainScreen.Flags & RelativityScreen.Flag_Paused) != 0){
				return;
			}
			
			// Autopilot runs before base.Update, so the acceleration it queues into externalAccel
			// is in place when the base update runs.
			if(onAutoPilot){
				UpdateAutoPilot(objectListHead, gameTime);
			}
			
			base.Update(objectListHead, gameTime);
			
			Vector2 forwardsOfV = velocity;
			// The heading only follows velocity above 0.001, so a nearly stopped ship keeps its
			// last facing.
			if(forwardsOfV.Length() > 0.001f){
				forwardsOfV.Normalize();
				
				ForwardsDirection = forwardsOfV;
			}
			
			float elapsedSecs = (float)gameTime.ElapsedGameTime.TotalSeconds;
			
			// Timers count proper time, e.g. at gamma 2 a 0.016-second update advances them by
			// 0.008.
			float elapsedProperSecs = elapsedSecs/gamma;
			
			if(timeToNextWave > 0){
				timeToNextWave -= elapsedProperSecs;
			}
			
			if(timeToNextFanfare > 0){
				timeToNextFanfare -= elapsedProperSecs;
			}
			
			if(shootTimer > 0){
				shootTimer -= elapsedProperSecs;
			}
			
			// The engine loop starts on the first update with an active boost timer and stops once
			// the timer lapses.
			if(shipBoostTimer > 0){
				shipBoostTimer -= elapsedProperSecs;
				
				if(shipBoostLoop == null){
					shipBoostLoop = RelativityGame.SoundManager.Sfxs[SoundManager.SFX_ENGINEFIRING].Play(0.2f, 0, 0, true);
				}
			} else {
				if(shipBoostLoop != null){
					shipBoostLoop.Stop();
					shipBoostLoop = null;
				}
			}
		}	
		
		/// <summary>
		/// Builds a random description: one sentence from the voyage tier (0, 1, 2 to 4, 5 or more)
		/// and one upgrade remark. With no engine, shield or laser upgrades a generic remark is
		/// used; otherwise one of the three systems is drawn at random, whether or not it is
		/// upgraded. Lifespan is not mentioned.
		/// </summary>
		public void CreateInfoString(){
			info = "The ";
			info += name;

			int Rand = 0;
			if(voyages == 0){
				Rand = RelativityGame.GeneralRandom.Next(0, 3);
				if(Rand == 0){
					info += " is a new shiny ship.";
				}else if(Rand == 1){
				    info += " is fresh of the production line.";
				}else{
					info += " still has that new spaceship smell.";
				}
			}else if(voyages == 1){
				Rand = RelativityGame.GeneralRandom.Next(0, 3);
				if(Rand == 0){
					info += " is just back from her maiden voyage.";
				}else if(Rand == 1){
				    info += " has made one trip so far.";
				}else{
					info += " has finally upped an left home.";
				}
			}else if(voyages < 5){
				Rand = RelativityGame.GeneralRandom.Next(0, 3);
				if(Rand == 0){
					info += " is just about run in.";
				}else if(Rand == 1){
				    info += " has seen a few things.";
				}else{
					info += " has been around the block.";	
				}
			}else{
				Rand = RelativityGame.GeneralRandom.Next(0, 4);
				if(Rand == 0){
					info += " is a seasoned space veteran.";
				}else if(Rand == 1){
				    info += " has landed in the seedier areas of planets across the galaxy.";
				}else if(Rand == 2){
					info += " has seen plenty of action.";
				}else{
					info += " has been around several blocks. ";
				}
			}
			
			if(enginesLevel == 0 && shipShieldingLevel == 0 && lasersLevel == 0){
				Rand = RelativityGame.GeneralRandom.Next(0, 3);
				if(Rand == 0){
					info += " There's much else to say though, no weapons, no upgrades, I hope no one shoots at you!";
				}else if(Rand == 1){
					info += " She can fly to close by planets... and not much else.";
				}else{
					info += " This ship is a great example of why you really need to start working on those upgrades! ";
				}
			}else{
				int partRand = RelativityGame.GeneralRandom.Next(0, 3);
				if(partRand == 0){
					if(lasersLevel == 0){
						Rand = RelativityGame.GeneralRandom.Next(0, 3);
						if(Rand == 0){
							info += " She is severely lacking in the weapons department, I hope you don't run into any trouble!";
						}else if(Rand == 1){
							info += " You really need to get working on some weaponry.";
						}else{
							info += " If anyone shoots at you - RUN! You can't shoot back!";
						}
					}else if(lasersLevel == 1){
						Rand = RelativityGame.GeneralRandom.Next(0, 2);
						if(Rand == 0){
							info += " This ship does have some lasers attached to it. Best not to glance at the ship in the next cubicle though.";
						}else{
							info += " She has an entry level set of lasers.";
						}
					}else if(lasersLevel == 2){
						Rand = RelativityGame.GeneralRandom.Next(0, 2);
						if(Rand == 0){
							info += " With a decent set of lasers fitted, careful where you fire them!";
						}else{
							info += " She has a nice set of lasers. ";
						}
					}else{
						Rand = RelativityGame.GeneralRandom.Next(0, 3);
						if(Rand == 0){
							info += " This ship has the biggest, beefiest set of lasers.";
						}else if(Rand == 1){
							info += " The lasers on this ship will make other ships cringe.";
						}else{
							info += " She has an awesome set of lasers.";
						}
					}
				}else if(partRand == 1){
					if(enginesLevel == 0){
						Rand = RelativityGame.GeneralRandom.Next(0, 3);
						if(Rand == 0){
							info += " Running away in this ship might be difficult. You'll press the gass but not much will happen.";
						}else if(Rand == 1){
							info += " You really need to get working on some engine upgrades. ";
						}else{
							info += " This ships engines are the bare minimum needed to get you into space.";
						}
					}else if(enginesLevel == 1){
						Rand = RelativityGame.GeneralRandom.Next(0, 2);
						if(Rand == 0){
							info += " She has conventional engines, but at least they are tricked out a bit.";
						}else{
							info += " You could beat some ships in a drag race, but I wouldn't get your hopes up.";
						}
					}else if(enginesLevel == 2){
						Rand = RelativityGame.GeneralRandom.Next(0, 2);
						if(Rand == 0){
							info += " She has a quantum drive fitted, and can turn on a dime.";
						}else{
							info += " This ship can really shift. Still need to keep an eye on the fuel guage though.";
						}
					}else{
						Rand = RelativityGame.GeneralRandom.Next(0, 3);
						if(Rand == 0){
							info += " This ships engines are the best available. ";
						}else if(Rand == 1){
							info += " She can shift around the universe at high speeds for as long as you like. ";
						}else{
							info += " This ships engines are an awesome feat of technology. ";
						}
					}
				}else{
					if(shipShieldingLevel == 0){
						// Next(0, 3) against two branches means the second sentence is drawn two
						// times in three.
						Rand = RelativityGame.GeneralRandom.Next(0, 3);
						if(Rand == 0){
							info += " This ship isn't going to take many hits. ";
						}else{
							info += " She is severely low on shielding.";
						}
					}else if(shipShieldingLevel == 1){
						Rand = RelativityGame.GeneralRandom.Next(0, 2);
						if(Rand == 0){
							info += " She has an entry level shield upgrade.";
						}else{
							info += " This ships shields could have done with more work.";
						}
					}else if(shipShieldingLevel == 2){
						Rand = RelativityGame.GeneralRandom.Next(0, 2);
						if(Rand == 0){
							info += " This ship has a fairly tough outer shell.";
						}else{
							info += " The shields on this ship will take a good few hits. ";
						}
					}else{
						Rand = RelativityGame.GeneralRandom.Next(0, 3);
						if(Rand == 0){
							info += " This ship can take a pounding!";
						}else if(Rand == 1){
							info += " The shields on this ship are awesome. ";
						}else{
							info += " This ships outer shell is really hard to penetrate. ";
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Throws the ship straight away from the star's centre at 0.65 times light speed,
		/// replacing its velocity, with 50 particles and a sound. Fading ships are ignored.
		/// </summary>
		public void StarCollision(Star star){
			if(fadeOutTime > 0){
				return;
			}
			
			Vector2 newVelocity = Position - star.Position;
			newVelocity.Normalize();
			
			Velocity = newVelocity * SPEED_OF_LIGHT * 0.65f;
			
			for(int Cntr = 0; Cntr < 50; Cntr++){
			    Vector3 pVel = new Vector3(Velocity.X, 1, Velocity.Y);
				RelativityGame.HabitableParticles.AddParticle(star.RandomPointOnCirclePlusDist(2), pVel);
			}
			RelativityGame.SoundManager.PlaySFX(SoundManager.SFX_SLOWDOWN, 0.15f);
		}
		
		/// <summary>
		/// Decides what a planet hit does, in order: fading ships are ignored; ships out of time
		/// and non-player types burn up; then the ship docks on its own planet, settles an unowned
		/// planet it can live on, attacks another god's planet, or otherwise burns up.
		/// </summary>
		public virtual void PlanetCollision(Planet plan){
			
			if(fadeOutTime > 0){
				return;
			}
			
			if(timeRemaining < 0){
				BurnUp(plan);
				return;
			}
			
			if(shipType != ShipType_PlayerShip){
				BurnUp(plan);
				return;
			}
				
			Vector2 joinVelocity = Velocity - plan.Velocity;
			float joinSpeed = joinVelocity.Length();
			
			//Hit your own planet
			if(plan.OwnerGod == ownerGod){
				// The same landing limit applies as for settling: 30 + maxEntryVelocityPerPower *
				// enginePower.
				if(joinSpeed > 30 + maxEntryVelocityPerPower*enginePower){
					BurnUp(plan);
					return;
				}
				plan.AddDockedShip(this);
				// Docking adds back the 100 population a launch takes.
				plan.PlayerPlanet.Population += 100;
				
				// Runs while onAutoPilot is still true, so a defence drone is still counted off.
				CheckRemovedDefenceDrone();
				if(RelativityGame.MainScreen.ControlledShip == this){
					RelativityGame.MainScreen.ControlledShip = null;
					RelativityGame.MainScreen.Flags &= ~RelativityScreen.Flag_BlockSelection;
					RelativityGame.MainScreen.Flags &= ~RelativityScreen.Flag_LockLookAt;
				}
				
				if(autoPilotMenuOpen) {
					RelativityGame.MainScreen.EmptyPopupList();
					RelativityGame.MainScreen.CameraPullObject = new ObjectLink(null);
			    	RelativityGame.MainScreen.CameraPullRange = 100;
					RelativityGame.MainScreen.Flags &= ~RelativityScreen.Flag_BlockSelection;
					RelativityGame.MainScreen.Flags &= ~RelativityScreen.Flag_LockLookAt;
					RelativityGame.MainScreen.CameraFadeInTime = 1.0f;
					autoPilotMenuOpen = false;
				}
				
				onAutoPilot = false;
				
				// A docked ship fades out over 5 seconds; fading makes later collisions and
				// autopilot updates no-ops.
				currentFadeOutTime = 5;
				fadeOutTime = 5;
				
				if(RelativityGame.MainScreen.LookAtObject.Object == this){
					RelativityGame.MainScreen.LookAtObject = new ObjectLink(null);
					RelativityGame.MainScreen.CentralWheelMenu = null;
				}
				
				RelativityGame.CurrentFlowController.ShipLandedOnOwnPlanet(plan, this);
				
				return;
			}
				
			// Settling needs the planet's habitable level at or below the owner's terraform level
			// and no current owner.
			if(plan.HabitableLevel <= RelativityGame.Gods[ownerGod].TerraformLevel && plan.OwnerGod < 0){
				if(joinSpeed > 30 + maxEntryVelocityPerPower*enginePower){
					BurnUp(plan);
					return;
				}
				
				if(ownerGod == 0){
				
					// God 0 turns the planet into a player planet with 100 population and gives
					// all its planets a temporary happiness boost.
					plan.SetPlayerPlanet();
					plan.AddDockedShip(this);
					plan.PlayerPlanet.Population = 100;
					CheckRemovedDefenceDrone();
					
					if(RelativityGame.MainScreen.ControlledShip == this){
						RelativityGame.MainScreen.ControlledShip = null;
						RelativityGame.MainScreen.Flags &= ~RelativityScreen.Flag_BlockSelection;
						RelativityGame.MainScreen.Flags &= ~RelativityScreen.Flag_LockLookAt;
					}
					
					if(autoPilotMenuOpen) {
						RelativityGame.MainScreen.EmptyPopupList();
						RelativityGame.MainScreen.CameraPullObject = new ObjectLink(null);
				    	RelativityGame.MainScreen.CameraPullRange = 100;
						RelativityGame.MainScreen.Flags &= ~RelativityScreen.Flag_BlockSelection;
						RelativityGame.MainScreen.Flags &= ~RelativityScreen.Flag_LockLookAt;
						autoPilotMenuOpen = false;
						RelativityGame.MainScreen.CameraFadeInTime = 1.0f;
					}
					
					onAutoPilot = false;
					
					currentFadeOutTime = 5;
					fadeOutTime = 5;
					
					if(RelativityGame.MainScreen.LookAtObject.Object == this){
						RelativityGame.MainScreen.LookAtObject = new ObjectLink(null);
						RelativityGame.MainScreen.CentralWheelMenu = null;
					}
					
					RelativityGame.Gods[0].AddTempHappinessAllPlanets(110, 200);
					
					RelativityGame.CurrentFlowController.PlanetSettled(plan, this);
					
					return;
				}else{
					// Other gods seed the planet with 1 plus the remaining shield, e.g. a 200
					// shield gives 201, and the ship fades out over 3 seconds without docking.
					plan.SetSquishianPlanet();
					plan.PlayerPlanet.Population = 1;
					plan.PlayerPlanet.Population += currentShield;
				}
				
				onAutoPilot = false;
				
				currentFadeOutTime = 3;
				fadeOutTime = 3;
				
				return;
			}
				
			if(plan.OwnerGod >= 0){
				
				// Attacking ships join the planet's attack list instead of its docked list.
				RelativityGame.CurrentFlowController.PlanetAttacked(plan, this);
				
				plan.AddAttackShip(this);
				
				CheckRemovedDefenceDrone();
				if(RelativityGame.MainScreen.ControlledShip == this){
					RelativityGame.MainScreen.ControlledShip = null;
					RelativityGame.MainScreen.Flags &= ~RelativityScreen.Flag_BlockSelection;
					RelativityGame.MainScreen.Flags &= ~RelativityScreen.Flag_LockLookAt;
				}
				
				if(autoPilotMenuOpen) {
					RelativityGame.MainScreen.EmptyPopupList();
					RelativityGame.MainScreen.CameraPullObject = new ObjectLink(null);
			    	RelativityGame.MainScreen.CameraPullRange = 100;
					RelativityGame.MainScreen.Flags &= ~RelativityScreen.Flag_BlockSelection;
					RelativityGame.MainScreen.Flags &= ~RelativityScreen.Flag_LockLookAt;
					autoPilotMenuOpen = false;
					RelativityGame.MainScreen.CameraFadeInTime = 1.0f;
				}
			
				currentFadeOutTime = 5;
				fadeOutTime = 5;
				
				onAutoPilot = false;
				
				if(RelativityGame.MainScreen.LookAtObject.Object == this){
					RelativityGame.MainScreen.LookAtObject = new ObjectLink(null);
					RelativityGame.MainScreen.CentralWheelMenu = null;
				}
				
				return;
			}
			
			BurnUp(plan);
		}
		
		/// <summary>
		/// Counts off a defence drone when the ship is on autopilot with no target planet; the
		/// count never drops below zero. It only acts while onAutoPilot is still true, so it has to
		/// run before the flag is cleared.
		/// </summary>
		public void CheckRemovedDefenceDrone(){
			if(onAutoPilot && this.targetPlanet.Object == null){
				if(RelativityGame.Gods[ownerGod].NumDefenceDrones > 0){
					RelativityGame.Gods[ownerGod].NumDefenceDrones--;
				}
			}
		}
		
		public override void Cleanup(){
			if(shipBoostLoop != null){
				
				shipBoostLoop.Stop();
				shipBoostLoop = null;
			}
		}

		/// <summary>
		/// Destroying a Wormhole ship also destroys the start wormhole it has not yet closed. The
		/// flow controller is told only when this was the ship under manual control, and the engine
		/// sound is stopped before the base destroy.
		/// </summary>
		public override void Destroy(bool bAddParticles){
			if(shipType == ShipType_Wormhole && wormholeStart.AsWormhole() != null){
				wormholeStart.AsWormhole().Destroy(true);
			}
			
			CheckRemovedDefenceDrone();
			if(RelativityGame.MainScreen.ControlledShip == this){
				RelativityGame.MainScreen.ControlledShip = null;
				RelativityGame.MainScreen.Flags &= ~RelativityScreen.Flag_BlockSelection;
				RelativityGame.MainScreen.Flags &= ~RelativityScreen.Flag_LockLookAt;
				RelativityGame.CurrentFlowController.ShipDestroyed(this);
			}
			
			if(autoPilotMenuOpen) {
				RelativityGame.MainScreen.EmptyPopupList();
				RelativityGame.MainScreen.CameraPullObject = new ObjectLink(null);
			    RelativityGame.MainScreen.CameraPullRange = 100;
				RelativityGame.MainScreen.Flags &= ~RelativityScreen.Flag_BlockSelection;
				RelativityGame.MainScreen.Flags &= ~RelativityScreen.Flag_LockLookAt;
				autoPilotMenuOpen = false;
				RelativityGame.MainScreen.CameraFadeInTime = 1.0f;
			}
			
			if(shipBoostLoop != null){
				shipBoostLoop.Stop();
				shipBoostLoop = null;
			}
			
			bShipDestroyed = true;
			
			base.Destroy(bAddParticles);
		}
		
		/// <summary>
		/// Like Destroy, but it reports a burn-up against the planet and calls base.Destroy
		/// directly.
		/// </summary>
		public void BurnUp(Planet plan){
			if(shipType == ShipType_Wormhole && wormholeStart.AsWormhole() != null){
				wormholeStart.AsWormhole().Destroy(true);
			}
			
			CheckRemovedDefenceDrone();
			if(RelativityGame.MainScreen.ControlledShip == this){
				RelativityGame.MainScreen.ControlledShip = null;
				RelativityGame.MainScreen.Flags &= ~RelativityScreen.Flag_BlockSelection;
				RelativityGame.MainScreen.Flags &= ~RelativityScreen.Flag_LockLookAt;
				RelativityGame.CurrentFlowController.ShipBurnedUp(this, plan);
			}
			
			if(autoPilotMenuOpen) {
				RelativityGame.MainScreen.EmptyPopupList();
				RelativityGame.MainScreen.CameraPullObject = new ObjectLink(null);
			    RelativityGame.MainScreen.CameraPullRange = 100;
				RelativityGame.MainScreen.Flags &= ~RelativityScreen.Flag_BlockSelection;
				RelativityGame.MainScreen.Flags &= ~RelativityScreen.Flag_LockLookAt;
				autoPilotMenuOpen = false;
				RelativityGame.MainScreen.CameraFadeInTime = 1.0f;
			}
			
			base.Destroy(true);
		}
		
		/// <summary>
		/// Does not remove the ship; it only releases manual control and the look-at camera, with
		/// the flow controller told when the ship was controlled.
		/// </summary>
		public void OutOfFuel(){
			if(shipType == ShipType_Wormhole && wormholeStart.AsWormhole() != null){
				wormholeStart.AsWormhole().Destroy(true);
			}
			CheckRemovedDefenceDrone();
			if(RelativityGame.MainScreen.ControlledShip == this){
				RelativityGame.MainScreen.ControlledShip = null;
				RelativityGame.MainScreen.Flags &= ~RelativityScreen.Flag_BlockSelection;
				RelativityGame.MainScreen.Flags &= ~RelativityScreen.Flag_LockLookAt;
				RelativityGame.CurrentFlowController.ShipOutOfFuel(this);
			}
			
			if(RelativityGame.MainScreen.LookAtObject.Object == this){
				RelativityGame.MainScreen.LookAtObject = new ObjectLink(null);
				RelativityGame.MainScreen.CentralWheelMenu = null;
			}
		}
		
		/// <summary>
		/// A bomb leaves an outward wave of strength 34 at its position, is destroyed, and then
		/// still runs the shared release code below. A Wormhole ship lays its end if it has a
		/// start, or is destroyed otherwise. Other ships stay in play with control released.
		/// </summary>
		public void OutOfTime(){
			if(shipType == ShipType_Bomb){
				SpaceTimeWave newWave = new SpaceTimeWave();
				newWave.WaveType = SpaceTimeWave.WaveType_Outwards;
				newWave.Velocity = new Vector2(0.0f);	
				newWave.StrengthAtCentre = 34;
	
				newWave.Position = position;
				newWave.Setup();
				newWave.OwnerGod = 0;
				
				RelativityGame.Galaxies[0].AddHeavyObject(newWave);
				
				
				RelativityGame.SoundManager.PlaySFX(SoundManager.SFX_BOMB, 1.0f);
				
				//Once a bomb has detonated we want to get rid of it
				Destroy(true);
			
				RelativityGame.CurrentFlowController.BombExploded(this, newWave);
			}
			
			if(shipType == ShipType_Wormhole){
				if(wormholeStart.Object != null){
					LayWormholeEnd();
				}else{
					Destroy(true);
				}
				
				return;
			}
			
			CheckRemovedDefenceDrone();
			if(RelativityGame.MainScreen.ControlledShip == this){
				RelativityGame.MainScreen.ControlledShip = null;
				RelativityGame.MainScreen.Flags &= ~RelativityScreen.Flag_BlockSelection;
				RelativityGame.MainScreen.Flags &= ~RelativityScreen.Flag_LockLookAt;
				RelativityGame.CurrentFlowController.ShipOutOfTime(this);
			}
			
			if(RelativityGame.MainScreen.LookAtObject.Object == this){
				RelativityGame.MainScreen.LookAtObject = new ObjectLink(null);
				RelativityGame.MainScreen.CentralWheelMenu = null;
			}
		}
		
		/// <summary>
		/// Snaps the end to the continuum grid, e.g. width 10 and x = 23 give 20. Math.Round rounds
		/// halves to even, so 2.5 cells gives 2.
		/// </summary>
		public void LayWormholeEnd(){
			Wormhole newWormhole = new Wormhole();
			newWormhole.OwnerGod = ownerGod;
			
			float width = RelativityGame.MainScreen.Continuum.GridSize;
			float newXPos = width*(float)Math.Round(position.X/width);
			float newYPos = width*(float)Math.Round(position.Y/width);
			newWormhole.Position = new Vector2(newXPos, newYPos);
			newWormhole.IsFixed = true;
			newWormhole.IsEnd = true;
			// Links both ends to each other so each knows its partner.
			if(wormholeStart.AsWormhole() != null){
				newWormhole.LinkedWormhole = new ObjectLink(wormholeStart.Object);
				wormholeStart.AsWormhole().LinkedWormhole = new ObjectLink(newWormhole);
			}
			newWormhole.TextureName = "Planet21";
			
			RelativityGame.Galaxies[0].AddHeavyObject(newWormhole);
			newWormhole.LoadRelativityContent();
			velocity = new Vector2(0.0f, 0.0f);
			// Cleared before Destroy, so Destroy does not also destroy the start wormhole that is
			// now linked.
			wormholeStart = new ObjectLink(null);
			
			Destroy(true);
		}
		
		/// <summary>
		/// Button 0 makes an outward wave of strength 30, button 3 a forward wave, button 7 a
		/// fanfare, and button 5 a shot in a random direction. Buttons 0 and 3 share the 3-second
		/// wave cooldown, and always returning false leaves the press to other handlers.
		/// </summary>
		public override bool PassButtonPress(int button, GameTime gameTime) {
			
			if(button == 0 && timeToNextWave <= 0){
				SpaceTimeWave newWave = new SpaceTimeWave();
				newWave.WaveType = SpaceTimeWave.WaveType_Outwards;
				newWave.Velocity = new Vector2(0.0f);	
				newWave.StrengthAtCentre = 30;
	
				newWave.Position = position;
				newWave.Setup();
				newWave.OwnerGod = 0;
				
				RelativityGame.Galaxies[0].AddHeavyObject(newWave);
				
				timeToNextWave = 3;
			}
			
			if(button == 7 && timeToNextFanfare <= 0){
			    RelativityGame.SoundManager.PlaySFX(SoundManager.SFX_FANFARE, 0.3f);
			    Vector3 pVel = new Vector3(0.0f, 1.0f, 0.0f);
			    for(int Cntr = 0; Cntr < 100; Cntr++){
					RelativityGame.HabitableParticles.AddParticle(RandomPointOnCirclePlusDist(30), pVel);
				}
				timeToNextFanfare = 2;
			}
			
			//Rear wave
			if(button == 3 && timeToNextWave <= 0){
				SpaceTimeWave newWave = new SpaceTimeWave();
				newWave.WaveType = SpaceTimeWave.WaveType_Forwards;
				
				double randDir = RelativityGame.GeneralRandom.NextDouble()*Math.PI*2;
				float dirx = (float)Math.Cos(randDir);
				float diry = (float)Math.Sin(randDir);
				Vector2 dir = new Vector2(dirx, diry);
				newWave.Position = position + dir*60;
				
				dir *= 38.5f;
				newWave.Velocity = dir;	
				
				
				newWave.Setup();
				newWave.OwnerGod = 0;
				
				RelativityGame.Galaxies[0].AddHeavyObject(newWave);
				
				timeToNextWave = 3;
			}
			
			if(button == 5){
			    
				double randDir = RelativityGame.GeneralRandom.NextDouble()*Math.PI*2;
				float dirx = (float)Math.Cos(randDir);
				float diry = (float)Math.Sin(randDir);
				Vector2 dir = new Vector2(dirx, diry);
				
				ShootInDirection(dir);
			}
			
			// On a Wormhole ship, button 0 also lays the start wormhole the first time and the end
			// the second time, in the same press that may emit a wave.
			if(button == 0 && !autoPilotMenuOpen && shipType == ShipType_Wormhole){
				if(wormholeStart.Object == null){
					Wormhole newWormhole = new Wormhole();
				
					newWormhole.OwnerGod = ownerGod;
					
					float width = RelativityGame.MainScreen.Continuum.GridSize;
					float newXPos = width*(float)Math.Round(position.X/width);
					float newYPos = width*(float)Math.Round(position.Y/width);
					newWormhole.Position = new Vector2(newXPos, newYPos);
					newWormhole.IsFixed = true;
			
					RelativityGame.Galaxies[0].AddHeavyObject(newWormhole);
					newWormhole.LoadRelativityContent();
				
					wormholeStart = new ObjectLink(newWormhole);
				}else{
					LayWormholeEnd();
				}
			}
			
			return false;
		}		
		
		/// <summary>
		/// Targets a planet at half light speed, closes any open autopilot menu and resets the
		/// camera pull.
		/// </summary>
		public void SetAutoPilot(Planet plan){
			onAutoPilot = true;
			targetPlanet = new ObjectLink(plan);
			targetSpeed = 0.5f*SPEED_OF_LIGHT;

			if(autoPilotMenuOpen){
				RelativityGame.MainScreen.EmptyPopupList();
			}
			RelativityGame.MainScreen.CameraPullObject = new ObjectLink(null);
			RelativityGame.MainScreen.CameraPullRange = 100;
			RelativityGame.MainScreen.CameraFadeInTime = 1.0f;
			autoPilotMenuOpen = false;
		}
		
		/// <summary>
		/// Targeting a point leaves the planet link null, so CheckRemovedDefenceDrone treats the
		/// ship as a defence drone.
		/// </summary>
		public void SetAutoPilot(Vector2 pos){
			onAutoPilot = true;
			targetPlanet = new ObjectLink(null);
			targetPos = pos;
			targetSpeed = 0.5f*SPEED_OF_LIGHT;
			
			if(autoPilotMenuOpen){
				RelativityGame.MainScreen.EmptyPopupList();
			}
			RelativityGame.MainScreen.CameraPullObject = new ObjectLink(null);
			RelativityGame.MainScreen.CameraPullRange = 100;
			RelativityGame.MainScreen.CameraFadeInTime = 1.0f;
			autoPilotMenuOpen = false;
		}
		
		public void SetManualControl(){
			// Runs while onAutoPilot is still true, so a drone is counted off before the flag
			// drops.
			CheckRemovedDefenceDrone();
			onAutoPilot = false;
			targetPlanet = new ObjectLink(null);
			
			if(autoPilotMenuOpen){
				RelativityGame.MainScreen.EmptyPopupList();
			}
			RelativityGame.MainScreen.CameraPullObject = new ObjectLink(null);
			RelativityGame.MainScreen.CameraPullRange = 100;
			RelativityGame.MainScreen.ControlledShip = this;
			autoPilotMenuOpen = false;
		}
		
		/// <summary>
		/// Wave ships and projectiles from the same god are ignored. The shield drops by the damage
		/// and the ship is destroyed only below zero, so a shield of exactly 0 survives. God 1
		/// ships still show a popup of the change after a fatal hit.
		/// </summary>
		public override void HitByProjectile(Projectile projectile){
			if(shipType == ShipType_Wave){//Just finished a wave
				return;
			}
			
			if(projectile.OwnerGod == ownerGod){//On the same side?
				return;
			}
			
			float beforeShield = currentShield;
			currentShield -= projectile.Damage;
			if(currentShield < 0){
				Destroy(true);
			}
			
			if(ownerGod == 1){
				PopulationChangePopup newPopulationPopup = new PopulationChangePopup(this,
					new Vector2(-20, -60), beforeShield, currentShield, 1.0f);
				RelativityGame.MainScreen.AddPopup(newPopulationPopup);
			}
		}
		
		/// <summary>
		/// God 1 ships score their current shield. Other ships without lasers score 5, otherwise
		/// 500 per laser and shield level, e.g. lasers 2 and shields 1 give 1500.
		/// </summary>
		public float GetShipCombatScore(){
			float score = 0;
			if(ownerGod == 1){
				score = currentShield;
			}else{//Player's ships are more useful
				if(lasersLevel == 0){//Do not shoot back (at all!)
				    score = 5;
				}else{
				    score += 500*lasersLevel;
				    score += 500*shipShieldingLevel;
				}
				
			}
			return score;
		}
		
		public float GetMaxPopulationToTakeOut(){
			return GetShipCombatScore();
		}
		
		/// <summary>
		/// Fires a light-speed projectile carrying laserPower damage. Directions of length 0.5 or
		/// less are ignored, and the cooldown must have run out.
		/// </summary>
		protected void ShootInDirection(Vector2 dir){
			if(laserPower > 0 && dir.Length() > 0.5f){
				dir.Normalize();

				//Shoot
				if(shootTimer <= 0){
					Projectile newProjectile = new Projectile();
					newProjectile.ProjectileColor = new Vector3((float)RelativityGame.GeneralRandom.NextDouble(), (float)RelativityGame.GeneralRandom.NextDouble(), (float)RelativityGame.GeneralRandom.NextDouble());
					newProjectile.OwnerGod = ownerGod;
					newProjectile.Position = position + dir*radius*1.1f;
					newProjectile.Velocity = dir*SPEED_OF_LIGHT;
					newProjectile.Damage = laserPower;
					
					// God 1 shots get a range from ship speed: 290 above 22, else 130.
					float speed = velocity.Length();
					if(ownerGod == 1){
					    if(speed > 22.0f){
					        newProjectile.Range = 290.0f;
						}else{
					        newProjectile.Range = 130.0f;
					    }
					}
					
					Vector2 nV = Velocity;
					nV.Normalize();
					
					// Blends the length change by how far the shot points along the ship's motion:
					// straight ahead lMod = gamma, straight back 1/gamma. E.g. gamma 2 gives
					// length 1 ahead and 4 behind, capped at 8.
					float vdot = Vector2.Dot(nV, dir);
					float lMod = 1.0f;
					if(vdot > 0){
						lMod = vdot*gamma + 1.0f*(1.0f-vdot);
					}else{
						lMod = -vdot/gamma + 1.0f*(1.0f+vdot);
					}
					newProjectile.Length = 2.0f/lMod;
					if(newProjectile.Length > 8.0f){
						newProjectile.Length = 8.0f;
					}
					
					RelativityGame.MainScreen.CurrentGalaxy.AddProjectile(newProjectile);

					Vector2 min = RelativityGame.MainScreen.DrawMin();
					Vector2 max = RelativityGame.MainScreen.DrawMax();
					
					// The laser sound plays only when the shot starts inside the drawn area.
					if(newProjectile.Position.X > min.X && newProjectile.Position.X < max.X &&
						newProjectile.Position.Y > min.Y && newProjectile.Position.Y < max.Y){
						RelativityGame.SoundManager.PlaySFX(SoundManager.SFX_SHIPLASER, 0.09f);
					}
					
					// The cooldown is 0.7 times timeBetweenShots, plus 0.7 on autopilot, e.g. 0.5
					// gives 0.35 by hand and 1.05 on autopilot.
					shootTimer = timeBetweenShots*0.7f;
					if(onAutoPilot){
						shootTimer += 0.7f;
					}
				}
	    	}
		}
		
		/// <summary>
		/// Negates Y to turn stick coordinates into world direction.
		/// </summary>
		protected void DoShooting(float X, float Y){
			ShootInDirection(new Vector2(X, -Y));
		}
		
		/// <summary>
		/// boostDir is the exhaust direction (AccelInDirection passes -dir). Speed is clamped to
		/// 38.5 first. Particles and the engine sound only happen when the ship is inside the drawn
		/// area and not owned by god 1.
		/// </summary>
		public void AddParticlesForBoost(Vector3 boostDir, float elapsedUncorrectedSecs){
			if(velocity.Length() > 38.5f){
				velocity.Normalize();
				velocity *= 38.5f;
			}
			
			boostDir.Normalize();
			
			ParticleSystem use = RelativityGame.BoosterParticles;
	    	
	    	Vector2 min = RelativityGame.MainScreen.DrawMin();
			Vector2 max = RelativityGame.MainScreen.DrawMax();
	    	
	    	
			bool doBoostTimer = false;
			if(position.X > min.X && position.X < max.X &&
				position.Y > min.Y && position.Y < max.Y){
				doBoostTimer = true;
			}
			if(ownerGod == 1){
				doBoostTimer = false;
			}
			if(doBoostTimer){
				shipBoostTimer = 0.2f;
			}
			
			
			Vector3 forwardsV = new Vector3(forwardsDirection.X, 0, forwardsDirection.Y);
			Vector3 shipV = new Vector3(Velocity.X*speedModifier, 0, Velocity.Y*speedModifier);
			
			// comp is the exhaust's alignment with the heading: below -0.1 the main engine fires
			// (thrust forward), above 0.1 the reverse engine fires. The particle spacing is
			// divided by the alignment, e.g. comp -1 gives one particle per 0.015 seconds.
			float comp = Vector3.Dot(boostDir, forwardsV);
			if(comp < -0.1f){
				if(doBoostTimer){
					mainBoostParticleTimer += elapsedUncorrectedSecs;
					Vector3 sPos = new Vector3(position.X, height, position.Y);
					sPos -= forwardsV*0.7f*radius;
					
					while(mainBoostParticleTimer > 0){
						use.AddParticle(sPos, -forwardsV*10 + shipV*0.5f);
						mainBoostParticleTimer -= mainBoostParticleRate/(-comp);
					}
				}
			}else if(comp > 0.1f){
				if(doBoostTimer){
					reverseBoostParticleTimer += elapsedUncorrectedSecs;
					Vector3 sPos = new Vector3(position.X, height, position.Y);
					sPos += forwardsV*0.7f*radius;
					
					while(reverseBoostParticleTimer > 0){
						use.AddParticle(sPos, forwardsV*10 + shipV);
						reverseBoostParticleTimer -= otherBoostParticleRate/comp;
					}
				}
				
				// Reverse thrust with upgraded engines also caps speed at 33, with particles and a
				// slowdown sound when it cuts in.
				if(enginesLevel >= 2 && comp > 0.5f){
				    if(velocity.Length() > 33){
				        velocity.Normalize();
				        velocity *= 33;
					    for(int Cntr = 0; Cntr < 40; Cntr++){
					        RelativityGame.HabitableParticles.AddParticle(RandomPointOnCircle(), shipV);
					    }
				        RelativityGame.SoundManager.PlaySFX(SoundManager.SFX_SLOWDOWN, 0.4f);
				    }
				}
			}
			
			// The sideways part of the exhaust emits side particles when its length exceeds 0.4.
			Vector3 cv = boostDir - forwardsV*comp;
			float cvl = cv.Length();
			if(cvl > 0.4f){
				if(doBoostTimer){
					cv.Normalize();
					sideBoostParticleTimer += elapsedUncorrectedSecs;
					Vector3 sPos = new Vector3(position.X, height, position.Y);
					sPos += cv*0.7f*radius;
					
					while(sideBoostParticleTimer > 0){
						use.AddParticle(sPos, cv*10 + shipV);
						sideBoostParticleTimer -= otherBoostParticleRate/cvl;
					}
				}
			}
		}
		
		/// <summary>
		/// dir's length scales both thrust and fuel use, in proper time. E.g. a unit dir over 1/60
		/// second at gamma 1 burns 5/60 ≈ 0.083 fuel, so 80 fuel lasts 16 seconds of full thrust.
		/// Fuel and lifespan are checked before thrust is applied; either running out disables
		/// autopilot and stops.
		/// </summary>
		public void AccelInDirection(Vector3 dir, GameTime gameTime){
			float elapsedSecs = (float)gameTime.ElapsedGameTime.TotalSeconds;
			
			float elapsedProperSecs = elapsedSecs/gamma;
			
			Vector3 sVelocity = dir * elapsedProperSecs;
			
			Vector2 sv = new Vector2(sVelocity.X, sVelocity.Z);
			
			float fuelToRemove = sVelocity.Length()*fuelConsumptionPerSec;
			if(!RelativityGame.DEV_SETUP){
				fuel -= fuelToRemove;
			}
			// Adds a push against the velocity's sideways part relative to the thrust, capped at
			// unit length. It comes after the fuel cost is taken, so it costs no fuel.
			if(sv.Length() > 0.00000001f){
				Vector2 spaceVelocity = -velocity;
			    sv.Normalize();
			    spaceVelocity -= Vector2.Dot(sv, spaceVelocity)*sv;
			    if(spaceVelocity.Length() > 1.0f){
					spaceVelocity.Normalize();
				}
				sVelocity.X += elapsedProperSecs*spaceVelocity.X;
			    sVelocity.Z += elapsedProperSecs*spaceVelocity.Y;
			}
			
			if(fuel < 0){
				onAutoPilot = false;
				OutOfFuel();
				return;
			}
			
			// Lifespan drains on every call, including zero-vector ones.
			timeRemaining -= elapsedProperSecs;
			if(timeRemaining < 0){
				onAutoPilot = false;
				OutOfTime();
				return;
			}
			
			sVelocity *= enginePower;
			externalAccel += new Vector2(sVelocity.X, sVelocity.Z);
			
			if(sVelocity.Length() > 0.00001f){
			    AddParticlesForBoost(-dir, elapsedSecs);
		    }
		}

		/// <summary>
		/// Records whether the last stick reading, from either stick, was past half deflection; a
		/// right-stick call is ignored while it is set.
		/// </summary>
		private bool bDoneLeft = false;
		/// <summary>
		/// In flight the stick gives a thrust direction (X, -Y) whose size scales thrust and fuel.
		/// Docked, a push past 0.93 launches the ship, and a smaller push keeps it centred on the
		/// planet. Returns false when paused or when a right-stick call is ignored.
		/// </summary>
		public override bool PassThumbStick(float X, float Y, bool bRight, GameTime gameTime){
			
			if((RelativityGame.MainScreen.Flags & RelativityScreen.Flag_Paused) != 0){
				return false;
			}
			
			if(bRight){
				if(bDoneLeft){
					return false;
				}
				
				float mag = (float)Math.Sqrt(X*X + Y*Y);
				
				if(mag > 0.5f){
					bDoneLeft = true;
				}else{
					bDoneLeft = false;
				}
			}else{
				float mag = (float)Math.Sqrt(X*X + Y*Y);
				
				if(mag > 0.5f){
					bDoneLeft = true;
				}else{
					bDoneLeft = false;
				}
			}
			
			//On thumb stick
			if(dockedWith == null){
				Vector3 dir = new Vector3(X, 0, -Y);
				AccelInDirection(dir, gameTime);
				
				
				//D-pad option
				if(bRight && !bDoneLeft){
				    Vector3 dpd = new Vector3(0.0f, 0.0f, 0.0f);
				    bool dpadPressed = false;
				    if(XInputHelper.GamePads[RelativityGame.ControllerIdx].State.DPad.Up == ButtonState.Pressed){
				        dpd += new Vector3(0.0f, 0.0f, -1.0f);
				        dpadPressed = true;
				    }
				    
				    if(XInputHelper.GamePads[RelativityGame.ControllerIdx].State.DPad.Down == ButtonState.Pressed){
				        dpd += new Vector3(0.0f, 0.0f, 1.0f);
				        dpadPressed = true;
				    }
				    
				    if(XInputHelper.GamePads[RelativityGame.ControllerIdx].State.DPad.Left == ButtonState.Pressed){
				        dpd += new Vector3(-1.0f, 0.0f, 0.0f);
				        dpadPressed = true;
				    }
				    
				    if(XInputHelper.GamePads[RelativityGame.ControllerIdx].State.DPad.Right == ButtonState.Pressed){
				        dpd += new Vector3(1.0f, 0.0f, 0.0f);
				        dpadPressed = true;
				    }
				    
				    if(dpadPressed){
				    	dpd.Normalize();
					    AccelInDirection(dpd, gameTime);
					}
				}
				
			}else{
				float mag = (float)Math.Sqrt(X*X + Y*Y);
				
				//Launch
				if(mag > 0.93f){
					// A docked Wave ship removes itself and sends a forward wave from 60 units out
					// at 38.5; other types launch at speed 3.
					if(shipType == ShipType_Wave){
						Destroy(false);
					
						Vector2 Dir = new Vector2(X/mag, -Y/mag);
						Vector2 Pos = dockedWith.Position + Dir*60;
						
						Dir *= 38.5f;
					
						SpaceTimeWave newWave = new SpaceTimeWave();
						newWave.WaveType = SpaceTimeWave.WaveType_Forwards;
						newWave.Velocity = Dir;
						newWave.Position = Pos;
				
						newWave.Setup();
						newWave.OwnerGod = 0;
						RelativityGame.Galaxies[0].AddHeavyObject(newWave);
					}else{
						Launch(new Vector2(X/mag, -Y/mag), 3.0f);
					}
				}else{//Centre it:
					position = dockedWith.Position;
				}
			}
			return true;
		}
	}
}
