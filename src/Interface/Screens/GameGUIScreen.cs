/*
 * Draws the in-game heads-up display over play and keeps its animation timers in step with the
 * current game's ship. Each frame, Update rebuilds the completion, multiplier, speed and play-time
 * strings in place. It also advances four timers: a hit flash, an overdrive pulse, the Break Limit
 * prompt fade, and the scale that grows the left-hand readouts. Draw then reads those fields and
 * the transition state to pick colours, sizes and positions, so Update must run before Draw for
 * the text and flashes to be current. When the ship's shields reach zero the screen exits.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using BreakLimit.Gameplay.Classes;
using BreakLimit.Globals;
using BreakLimit.Interface.Templates;
using BreakLimit.Interface.Text;

namespace BreakLimit.Interface.Screens
{
	public class GameGUIScreen : GameScreen
	{
		/// <summary>
		/// These builders are created once, then cleared and refilled on every Update, so no new
		/// builder is made per frame.
		/// </summary>
		private NTStringBuilder speed = new NTStringBuilder(20);
		private NTStringBuilder time = new NTStringBuilder(50);
		private NTStringBuilder mult = new NTStringBuilder(10);
		private NTStringBuilder comp = new NTStringBuilder(30);
		/// <summary>
		/// Seconds left on the overdrive pulse; while it is above zero, speedScale grows toward 2.
		/// </summary>
		private float speedTime = 0.0f;
		/// <summary>
		/// Fade level of the Break Limit prompt, kept between 0 and 1 and used directly as its
		/// opacity and slide distance.
		/// </summary>
		private float breakTime = 0.0f;
		/// <summary>
		/// Hit-flash countdown set to 0.5 when shields drop; Draw uses twice this value as the
		/// overlay opacity, so a flash starts at full strength.
		/// </summary>
		private float shieldTime = 0.0f;
		/// <summary>
		/// Shield value from the previous Update, compared against the current one to detect a hit.
		/// </summary>
		private float lastShield = 0.0f;
		/// <summary>
		/// Ranges from 1 to 2; it scales the speed text and gauge and shifts the left-hand readouts
		/// down 25 pixels per unit above 1.
		/// </summary>
		private float speedScale = 1.0f;
		/// <summary>
		/// Seconds until the low-shield warning sound may play again.
		/// </summary>
		private float warnDelay = 0.0f;

		/// <summary>
		/// Offsets passed to DrawText for the right-hand time and completion texts; the time uses a
		/// fixed 120, while compMove is remeasured every Update.
		/// </summary>
		private Vector2 timeMove = new Vector2(120, 0);
		private Vector2 compMove = new Vector2(0, 0);

		public GameGUIScreen()
		{
			IsPopup = true;

			// Seeds the speed text so Draw has something to show before the first Update.
			this.speed.Append("Speed 0");

			var ship = GameObjects.CurrentGame.Ship;

			this.TransitionOnTime = TimeSpan.FromSeconds(1.0);
			this.TransitionOffTime = TimeSpan.FromSeconds(1.0);
		}

		public override void Update(GameTime gameTime,
			bool otherScreenHasFocus,
			bool coveredByOtherScreen)
		{
			var ship = GameObjects.CurrentGame.Ship;
			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

			this.comp.Clear();

			// A completion of zero appends no digits, so the text reads just "% Complete" until
			// progress starts.
			if (GameObjects.CurrentGame.Ship.CompletionPercent > 0) {
				this.comp.AppendNumber(GameObjects.CurrentGame.Ship.CompletionPercent);
			}
			this.comp.Append("% Complete");

			// Remeasured every frame because the width changes with the number of digits.
			this.compMove = new Vector2(Fonts.TextFont.MeasureString(this.comp.String).X, 0);

			this.mult.Clear();
			this.mult.Append("x ");
			// The multiplier is thrust divided by ten and truncated, so a thrust of 25 shows "x
			// 2".
			this.mult.AppendNumber((int) (ship.Thrust / 10));

			this.speed.Clear();
			this.speed.Append("Speed ");
			// The speed is thrust times 100 and truncated, so a thrust of 2.345 shows "Speed 234".
			this.speed.AppendNumber((int) (ship.Thrust * 100));
			// Play time is formatted as zero-padded minutes, seconds and milliseconds; 1 min 5 s
			// 42 ms gives "01:05:042".
			TimeSpan played = GameObjects.CurrentGame.Played;
			this.time.Clear();
			// From one hour on, the readout stays at its maximum instead of wrapping the minutes.
			if (played.Hours > 0) {
				this.time.Append("59:59:999");
			}
			else {
				if (played.Minutes < 10) this.time.Append("0");
				this.time.AppendNumber(played.Minutes);
				this.time.Append(":");
				if (played.Seconds < 10) this.time.Append("0");
				this.time.AppendNumber(played.Seconds);
				this.time.Append(":");
				if (played.Milliseconds < 100) this.time.Append("0");
				if (played.Milliseconds < 10) this.time.Append("0");
				this.time.AppendNumber(played.Milliseconds);
			}

			// A drop since the last frame starts the half-second hit flash; the ShieldMAX check
			// stops a ship with no shield capacity from flashing.
			if (ship.Shields < this.lastShield &&
				ship.ShieldMAX > 0) {
				this.shieldTime = 0.5f;
			}
			this.lastShield = ship.Shields;

			// Overdrive sets speedTime to 0.1 and then adds the frame time that the countdown
			// below removes again. The pulse therefore holds while overdrive lasts and ends about
			// 0.1 s after it stops.
			if (ship.overdrive) {
				if (this.speedTime > 0) {
					this.speedTime += (float) gameTime.ElapsedGameTime.TotalSeconds;
				}
				else {
					this.speedTime = 0.1f;
				}
			}

			if (this.shieldTime > 0) {
				this.shieldTime -= (float) gameTime.ElapsedGameTime.TotalSeconds;
				if (this.shieldTime <= 0) {
					this.shieldTime = 0;

				}
			}
			// The scale moves 0.05 per frame, not per second, so going from 1 to 2 takes 20
			// frames.
			if (this.speedTime > 0) {
				this.speedTime -= (float) gameTime.ElapsedGameTime.TotalSeconds;
				if (this.speedTime <= 0) {
					this.speedTime = 0;
				}
				else {
					this.speedScale += 0.05f;
					if (this.speedScale > 2.0f) this.speedScale = 2.0f;
				}
			}
			else if (this.speedScale > 1) {
				this.speedScale -= 0.05f;
				if (this.speedScale < 1.0f) this.speedScale = 1.0f;
			}

			//Display Break Limit
			if (ship.ShowBreakLimit && ship.BreakLimit == ship.BreakLimitMAX) {
				// The prompt fades in over one second only while the ship shows it and the gauge
				// is full; otherwise it fades out at the same rate.
				this.breakTime += (float) gameTime.ElapsedGameTime.TotalSeconds;
				if (this.breakTime > 1.0f) {
					this.breakTime = 1.0f;
				}
			}
			else {
				this.breakTime -= (float) gameTime.ElapsedGameTime.TotalSeconds;
				if (this.breakTime < 0) {
					this.breakTime = 0;
				}
			}

			if (ship.Shields <= 0) {
				ExitScreen();
			}
		}

		public override void Draw(GameTime gameTime)
		{
			// Dividing the transition alpha by 255 gives the 0 to 1 opacity used in every colour
			// below.
			float alpha = base.TransitionAlpha / 255.0f;
			float gfreq;
			Color sc, tc;
			string tempstr;
			Vector2 stringSize;
			// sin(6t)+1 spans 0 to 2, so after scaling, the glow added to the base colours runs
			// from 0 to 0.5, about once per second.
			gfreq = (float) Math.Sin(gameTime.TotalGameTime.TotalSeconds * 6) + 1.0f;
			gfreq *= 0.25f;

			// The boosted, glowing look applies while the pulse scale is raised or the prompt is
			// visible; otherwise the colours stay steady.
			if (this.speedScale > 1 || this.breakTime > 0) {
				sc = new Color(0.25f + gfreq, 0.396f + gfreq, 0.75f + gfreq, alpha);
				tc = new Color(0.792f + gfreq, 0.952f + gfreq, 1.0f, alpha);

				// As breakTime goes from 0 to 1, the prompt slides from x 600 to x 400 and fades
				// in.
				Images.DrawButtonDescription(this.ScreenManager.SpriteBatch, ButtonImages.ButtonLT, "Break Limit!", false,
					new Vector2(600.0f - 200.0f * this.breakTime, 40.0f),
					new Color(tc, this.breakTime), new Color(sc, this.breakTime));

				// The gauge fill is BreakLimit over BreakLimitMAX, and its size follows speedScale
				// / 2; the left-hand items slide 300 pixels left during transitions.
				ValueBar.Draw(this.ScreenManager.SpriteBatch, new Vector2(25.0f - (this.TransitionPosition * 300.0f), 55.0f + ((this.speedScale - 1.0f) * 25)),
					tc, sc, this.speedScale / 2, 500,
					(float) GameObjects.CurrentGame.Ship.BreakLimit / GameObjects.CurrentGame.Ship.BreakLimitMAX);
				TextHelper.DrawText(this.ScreenManager.SpriteBatch,
					Fonts.HeaderFont,
					this.speed.String,
					sc,
					tc,
					this.speedScale / 2,
					0,
					new Vector2(25.0f - (this.TransitionPosition * 300.0f), 25.0f),
					Vector2.Zero,
					3);
			}
			else {
				sc = new Color(0.25f, 0.396f, 0.75f, alpha);
				tc = new Color(0.792f, 0.952f, 1.0f, alpha);

				ValueBar.Draw(this.ScreenManager.SpriteBatch, new Vector2(25.0f - (this.TransitionPosition * 300.0f), 55.0f),
					tc, sc, this.speedScale / 2, 500,
					(float) GameObjects.CurrentGame.Ship.BreakLimit / GameObjects.CurrentGame.Ship.BreakLimitMAX);
				TextHelper.DrawText(this.ScreenManager.SpriteBatch,
					Fonts.HeaderFont,
					this.speed.String,
					new Color(0.25f, 0.396f, 0.75f, 1f * alpha),
					new Color(0.792f, 0.952f, 1.0f, 1f * alpha),
					this.speedScale / 2,
					0,
					new Vector2(25.0f - (this.TransitionPosition * 300.0f), 25.0f),
					Vector2.Zero,
					3);
			}

			tempstr = GameObjects.CurrentGame.CurrentScore.FormatScore;
			stringSize = new Vector2(Fonts.TextFont.MeasureString(tempstr).X, 0);
			// Score, time and completion stack at y 25, 60 and 95 from x 1230 and slide 100 pixels
			// right during transitions.
			TextHelper.DrawText(this.ScreenManager.SpriteBatch,
				Fonts.TextFont,
				tempstr,
				sc,
				tc,
				1,
				0,
				new Vector2(1230 + (this.TransitionPosition * 100.0f), 25.0f),
				stringSize,
				1);

			TextHelper.DrawText(this.ScreenManager.SpriteBatch, 
				Fonts.TextFont,
				this.time.String,
				sc,
				tc,
				1,
				0,
				new Vector2(1230 + (this.TransitionPosition * 100.0f), 60.0f),
				this.timeMove,
				1);
			TextHelper.DrawText(this.ScreenManager.SpriteBatch, 
				Fonts.TextFont,
				this.comp.String,
				sc,
				tc,
				1,
				0,
				new Vector2(1230 + (this.TransitionPosition * 100.0f), 95.0f),
				this.compMove,
				1);
			TextHelper.DrawText(this.ScreenManager.SpriteBatch,
				Fonts.HeaderFont,
				this.mult.String,
				sc,
				tc,
				1,
				0,
				new Vector2(25.0f - (this.TransitionPosition * 300.0f), 100.0f + ((this.speedScale - 1.0f) * 25)),
				Vector2.Zero,
				1);

			//Weapon Display


			sc = new Color(0.25f, 0.396f, 0.75f, alpha);
			tc = new Color(0.792f, 0.952f, 1.0f, alpha);

			
			// The weapon panel is drawn only when the ship has an active weapon, 50 pixels above
			// the bottom edge.
			if (GameObjects.CurrentGame.Ship.Weapon != null &&
				GameObjects.CurrentGame.Ship.Weapon.Active) {
				GameObjects.CurrentGame.Ship.Weapon.Draw(this.ScreenManager.SpriteBatch, alpha, new Vector2(25.0f - (this.TransitionPosition * 300.0f), Helper.ScreenHeight - 50.0f));
			}

			//Display Danger Flash
			if (this.speedScale == 1 &&
				this.shieldTime == 0 &&
				!GameObjects.Paused &&
				GameObjects.CurrentGame.Ship.Shields < GameObjects.CurrentGame.Ship.ShieldMAX / 4) {
				// The warning needs shields under a quarter of ShieldMAX, no boost, no hit flash
				// and an unpaused game; the overlay opacity pulses between 0 and 0.7.
				gfreq = (float) Math.Sin(gameTime.TotalGameTime.TotalSeconds * 3f) + 1.0f;
				gfreq *= 0.35f;

				ScreenManager.SpriteBatch.Draw(Tables.adjustTextures[2],
					Vector2.Zero, new Color(Color.White, gfreq));

				// The sound plays at most every two seconds, and only while the pulse is in its
				// upper half (gfreq at least 0.34 of a 0.7 peak).
				this.warnDelay -= (float) gameTime.ElapsedGameTime.TotalSeconds;
				if (this.warnDelay <= 0.0f &&
					gfreq >= 0.34f) {
					GarageGames.Torque.GameUtil.SoundManager.Instance.PlaySound("BreakLimit", "ship_critial");
					this.warnDelay = 2.0f;
				}
			}

			//Display Shield Flash
			if (this.shieldTime > 0) {
				// During a hit, the bar colours flicker quickly in red, and the overlay fades from
				// 1 at shieldTime 0.5 down to 0.
				gfreq = (float) Math.Sin(gameTime.TotalGameTime.TotalSeconds * 20f) + 1.0f;
				gfreq *= 0.25f;
				sc = new Color(0.352f, gfreq * 1.25f, gfreq * 1.25f, alpha);
				tc = new Color(1.0f, gfreq * 4, gfreq * 4, alpha);

				ScreenManager.SpriteBatch.Draw(Tables.adjustTextures[2],
					Vector2.Zero, new Color(Color.White, this.shieldTime * 2f));
			}
			else if (this.speedScale > 1) {
				// This reuses the glow from the top of Draw, because the danger branch that
				// overwrites gfreq only runs when speedScale is 1.
				sc = new Color(0.25f + gfreq, 0.396f + gfreq, 0.75f + gfreq, alpha);
				tc = new Color(0.792f + gfreq, 0.952f + gfreq, 1.0f, alpha);
			}
			else {
				float sshield, smaxshield;
				float sShieldR, sShieldG;

				sshield = GameObjects.CurrentGame.Ship.Shields;
				smaxshield = GameObjects.CurrentGame.Ship.ShieldMAX;

				// Full shields give green (0,1,0), half give yellow (1,1,0), a quarter gives
				// (1,0.5,0) and zero gives red.
				sShieldR = 1.0f - MathHelper.Clamp((sshield - (smaxshield / 2.0f)) / (smaxshield / 2.0f), 0.0f, 1.0f);
				sShieldG = MathHelper.Clamp(sshield / (smaxshield / 2.0f), 0.0f, 1.0f);

				sc = new Color(sShieldR * 0.50f, sShieldG * 0.50f, 0, alpha);
				tc = new Color(sShieldR, sShieldG, 0, alpha);
			}
			// The shield icon and its 240-pixel bar shift down with speedScale like the other
			// left-hand readouts; the fill is Shields over ShieldMAX.
			Tables.icons.DrawFrame(1, this.ScreenManager.SpriteBatch, new Color(tc, alpha),
				new Vector2(25.0f - (this.TransitionPosition * 400.0f), 67.0f + ((this.speedScale - 1.0f) * 25)), 1, 0, Vector2.Zero, 1);
			ValueBar.Draw(this.ScreenManager.SpriteBatch, new Vector2(50.0f - (this.TransitionPosition * 400.0f), 80.0f + ((this.speedScale - 1.0f) * 25)),
				tc, sc, 1, 240,
				GameObjects.CurrentGame.Ship.Shields / GameObjects.CurrentGame.Ship.ShieldMAX);
		}
	}
}
