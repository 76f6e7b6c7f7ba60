/*
 * Runs one play session: it owns the kraken's head and two tentacles, the water, the current
 * level's enemies and the live projectiles, and each frame it updates them and draws them under a
 * HUD. The session moves through MapState values: Emerging lifts the kraken until the head is up
 * and has laughed, Playing runs enemies and projectiles, and Dying keeps enemies moving but
 * freezes projectiles and shows the game-over art. The time field drives the level timer, the HUD
 * clock and the short level date banner. Every level change, whether from keys, the timer or
 * health, goes through SetState, which is where the enemy set is rebuilt.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace Kraken
{
    public class Map
    {
        private Game game;
        /// <summary>
        /// Current phase, read by Update and Draw to decide what moves and what gets drawn.
        /// </summary>
        private MapState state;
        /// <summary>
        /// Picks the enemy set, the background and the date banner, and decides which level the
        /// timer moves on to.
        /// </summary>
        private LevelState level;
        /// <summary>
        /// Holds Enemy objects; Update removes at most one Killed entry per frame.
        /// </summary>
        private ArrayList enemies;
        private ArrayList projectiles;
        private Tentacle leftTentacle;
        private Tentacle rightTentacle;
        private Head head;
        private Water water;
        private SpriteBatch spriteBatch;
        private SpriteFont buttonFont;
        private Texture2D prehistoricBackground;
        private Texture2D modernBackground;
        private Texture2D futureBackground;
        private Texture2D healthPearl;
        private Texture2D gameOver1;
        private Texture2D gameOver2;
        private Texture2D scoreSprite;
        private Texture2D timeSprite;
        private Texture2D healthSprite;
        private Texture2D boxSprite;
        private Texture2D prehistoricDate;
        private Texture2D currentDate;
        private Texture2D futureDate;
        private Texture2D combo1;
        private Texture2D combo2;
        private Texture2D combo3;
        /// <summary>
        /// Starts at 100 and is never clamped; each full 10 points is one HUD pearl, and reaching 0
        /// or below triggers Dying.
        /// </summary>
        private int health;
        private int score;
        /// <summary>
        /// Milliseconds of game time summed in Update and reset to 0 on each level switch; it
        /// drives the level timer, the clock and the date banner.
        /// </summary>
        private int time;
        private int lastattacktime;
        private int combo;

        public Head getHead()
        {
            return this.head;
        }

        /// <summary>
        /// Adds the amount with no bounds, so a negative amount lowers the score.
        /// </summary>
        public void updateScore(int amount)
        {
            this.score += amount;
        }

        /// <summary>
        /// Adds the amount with no clamp. For example, health 15 with amount -20 gives -5, which
        /// switches to Dying, and a positive amount can push health above 100 so that more pearls
        /// are drawn.
        /// </summary>
        public void updateHealth(int amount)
        {
            this.health += amount;
            if (this.health <= 0)
            {
                // SetState also rebuilds the enemy list for the level passed in, so dying respawns
                // that level's six enemies.
                SetState(MapState.Dying, this.level);
            }
        }

        // Constructor
        public Map(Game game) 
        {
            this.game = game;

            // All textures and the font are loaded once here and reused every frame by Draw.
            prehistoricBackground = game.getContent().Load<Texture2D>("Resources/prehistoric");
            modernBackground = game.getContent().Load<Texture2D>("Resources/modern");
            futureBackground = game.getContent().Load<Texture2D>("Resources/future");

            healthPearl = game.getContent().Load<Texture2D>("Resources/HealthPearl");
            gameOver1 = game.getContent().Load<Texture2D>("Resources/GameOver1");
            gameOver2 = game.getContent().Load<Texture2D>("Resources/GameOver2");

            boxSprite = game.getContent().Load<Texture2D>("Resources/HudBox");
            scoreSprite = game.getContent().Load<Texture2D>("Resources/Score");
            timeSprite = game.getContent().Load<Texture2D>("Resources/Time");
            healthSprite = game.getContent().Load<Texture2D>("Resources/Health");

            currentDate = game.getContent().Load<Texture2D>("Resources/CurrentDate");
            prehistoricDate = game.getContent().Load<Texture2D>("Resources/PrehistoricDate");
            futureDate = game.getContent().Load<Texture2D>("Resources/FutureDate");

            combo1 = game.getContent().Load<Texture2D>("Resources/Combo1");
            combo2 = game.getContent().Load<Texture2D>("Resources/Combo2");
            combo3 = game.getContent().Load<Texture2D>("Resources/Combo3");

            // This batch is shared by the HUD, the date banner and the game-over overlay.
            spriteBatch = new SpriteBatch(game.getDevice());

            combo = 0;

            enemies = new ArrayList();

            projectiles = new ArrayList();

            // The tentacles start well below the surface at y -345, mirrored at x 20 and -20, with
            // the right one given 0 and the left one π for the same argument; Emerging raises
            // them.
            rightTentacle = new Tentacle(game, new Vector3(20f, -345f, 0.0f), 0.0f, Side.RIGHT, Side.RIGHT);
            leftTentacle = new Tentacle(game, new Vector3(-20f, -345f, 0.0f), (float)Math.PI, Side.LEFT, Side.LEFT);
            head = new Head(game, game.getDevice(), game.getEffect());

            water = new Water(game);

            // Score, health and time begin at 0, 100 and 0; state and level keep their enum
            // defaults until SetState is called.
            score = 0;
            health = 100;
            time = 0;

            buttonFont = game.getContent().Load<SpriteFont>("Resources/Button");
        }

        // Events
        public void OnKeyPressed(Keys key)
        {
            // B, N and M jump straight into Playing on level 1, 2 or 3, reset the timer and place
            // the kraken at its raised heights (head y -75, tentacles y -129 and -130), which
            // skips Emerging. C sets every current enemy to Crashing, and V forces Dying on the
            // current level.
            switch(key)
            {
                case Keys.Escape:
                    // Escape leaves the map for the menu.
                    game.SetState(GameState.Menu);
                    break;
                case Keys.B:
                    SetState(MapState.Playing, LevelState.Level1);
                    this.time = 0;
                    head.SetPosition(new Vector3(head.GetPosition().X, -75.0f, 0.0f));
                    leftTentacle.SetPosition(new Vector3(leftTentacle.GetPosition().X, -129f, leftTentacle.GetPosition().Z));
                    rightTentacle.SetPosition(new Vector3(rightTentacle.GetPosition().X, -130f, rightTentacle.GetPosition().Z));
                    break;
                case Keys.C:
                    // Only enemies already in the list are affected; any that SetState builds
                    // later start fresh.
                    foreach (Enemy e in enemies)
                    {
                        e.SetState(EnemyState.Crashing);
                    }
                    break;
                case Keys.N:
                    SetState(MapState.Playing, LevelState.Level2);
                    this.time = 0;
                    head.SetPosition(new Vector3(head.GetPosition().X, -75.0f, 0.0f));
                    leftTentacle.SetPosition(new Vector3(leftTentacle.GetPosition().X, -129f, leftTentacle.GetPosition().Z));
                    rightTentacle.SetPosition(new Vector3(rightTentacle.GetPosition().X, -130f, rightTentacle.GetPosition().Z));
                    break;
                case Keys.M:
                    SetState(MapState.Playing, LevelState.Level3);
                    this.time = 0;
                    head.SetPosition(new Vector3(head.GetPosition().X, -75.0f, 0.0f));
                    leftTentacle.SetPosition(new Vector3(leftTentacle.GetPosition().X, -129f, leftTentacle.GetPosition().Z));
                    rightTentacle.SetPosition(new Vector3(rightTentacle.GetPosition().X, -130f, rightTentacle.GetPosition().Z));
                    break;
                case Keys.V:
                    // This goes through SetState, so the current level's enemies are rebuilt as
                    // well.
                    SetState(MapState.Dying, this.level);
                    head.SetPosition(new Vector3(head.GetPosition().X, -75.0f, 0.0f));
                    leftTentacle.SetPosition(new Vector3(leftTentacle.GetPosition().X, -129f, leftTentacle.GetPosition().Z));
                    rightTentacle.SetPosition(new Vector3(rightTentacle.GetPosition().X, -130f, rightTentacle.GetPosition().Z));
                    break;
            }

        }

        // Methods
        public void SetState(MapState state, LevelState level)
        {
            // Stores both values. For Level1 to Level3 it clears the list and adds six enemies:
            // two UnderWater, two planes and two Boat. Each pair starts at x 500 and x -500, and
            // the sign of the second vector's x is opposite to the side it starts on. Any other
            // level value leaves the list untouched.
            this.state = state;
            this.level = level;
            // Level 1 uses P_Plane where levels 2 and 3 use Plane. Apart from that, the levels
            // differ only in sprite resources and in some of the float arguments.
            if (this.level == LevelState.Level1)
            {
                enemies.Clear();

                // Sub
                enemies.Add(new UnderWater(game, game.getDevice(), new Vector3(500.0f, -200f, 0.0f), new Vector3(-2.0f, 0.0f, 0.0f), 1.0f, 0.5f, "Resources/seathingy", game.getEffect(), 33.0f));
                enemies.Add(new UnderWater(game, game.getDevice(), new Vector3(-500f, -250f, 0.0f), new Vector3(2.0f, 0.0f, 0.0f), 1.0f, 0.5f, "Resources/seathingy", game.getEffect(), 33.0f));
                
                // Plane
                enemies.Add(new P_Plane(game, game.getDevice(), new Vector3(500.0f, 100f, 0.0f), new Vector3(-1.0f, 0.0f, 0.0f), 1.0f, 1.0f, "Resources/P_Plane",game.getEffect(), 20.0f));
                enemies.Add(new P_Plane(game, game.getDevice(), new Vector3(-500.0f, 150f, 0.0f), new Vector3(1.0f, 0.0f, 0.0f), 1.0f, 1.0f, "Resources/P_Plane",game.getEffect(), 20.0f));
                
                // Boat
                enemies.Add(new Boat(game, game.getDevice(), new Vector3(500.0f, -125f, 0.0f), new Vector3(-1.0f, 0.0f, 0.0f), 2.0f, 1.0f, "Resources/P_Boat",game.getEffect(), 40.0f));
                enemies.Add(new Boat(game, game.getDevice(), new Vector3(-500.0f, -125f, 0.0f), new Vector3(1.0f, 0.0f, 0.0f), 2.0f, 1.0f, "Resources/P_Boat", game.getEffect(), 60.0f));
               
            }
            if (this.level == LevelState.Level2)
            {
                enemies.Clear();

                // Sub
                enemies.Add(new UnderWater(game, game.getDevice(), new Vector3(500.0f, -200f, 0.0f), new Vector3(-2.0f, 0.0f, 0.0f), 3.0f, 0.5f, "Resources/Sub", game.getEffect(), 33.0f));
                enemies.Add(new UnderWater(game, game.getDevice(), new Vector3(-500f, -250f, 0.0f), new Vector3(2.0f, 0.0f, 0.0f), 3.0f, 0.5f, "Resources/Sub", game.getEffect(), 33.0f));
                
                // Plane
                enemies.Add(new Plane(game, game.getDevice(), new Vector3(500.0f, 100f, 0.0f), new Vector3(-1.0f, 0.0f, 0.0f), 4.0f, 1.0f, "Resources/Plane",game.getEffect(), 20.0f));
                enemies.Add(new Plane(game, game.getDevice(), new Vector3(-500.0f, 150f, 0.0f), new Vector3(1.0f, 0.0f, 0.0f), 4.0f, 1.0f, "Resources/Plane",game.getEffect(), 20.0f));
               
                // Boat
                enemies.Add(new Boat(game, game.getDevice(), new Vector3(500.0f, -125f, 0.0f), new Vector3(-1.0f, 0.0f, 0.0f), 3.0f, 1.0f, "Resources/Boat",game.getEffect(), 40.0f));
                enemies.Add(new Boat(game, game.getDevice(), new Vector3(-500.0f, -125f, 0.0f), new Vector3(1.0f, 0.0f, 0.0f), 3.0f, 1.0f, "Resources/Boat", game.getEffect(), 60.0f));
            }
            if (this.level == LevelState.Level3)
            {
                enemies.Clear();

                // Sub
                enemies.Add(new UnderWater(game, game.getDevice(), new Vector3(500.0f, -200f, 0.0f), new Vector3(-2.0f, 0.0f, 0.0f), 1.5f, 0.5f, "Resources/F_Sub", game.getEffect(), 30.0f));
                enemies.Add(new UnderWater(game, game.getDevice(), new Vector3(-500f, -250f, 0.0f), new Vector3(2.0f, 0.0f, 0.0f), 1.5f, 0.5f, "Resources/F_Sub", game.getEffect(), 30.0f));
                
                // Plane
                enemies.Add(new Plane(game, game.getDevice(), new Vector3(500.0f, 100f, 0.0f), new Vector3(-1.0f, 0.0f, 0.0f), 2.0f, 1.0f, "Resources/F_Plane",game.getEffect(), 20.0f));
                enemies.Add(new Plane(game, game.getDevice(), new Vector3(-500.0f, 150f, 0.0f), new Vector3(1.0f, 0.0f, 0.0f), 2.0f, 1.0f, "Resources/F_Plane",game.getEffect(), 20.0f));
               
                // Boat
                enemies.Add(new Boat(game, game.getDevice(), new Vector3(500.0f, -125f, 0.0f), new Vector3(-1.0f, 0.0f, 0.0f), 1.5f, 1.0f, "Resources/F_Boat",game.getEffect(), 40.0f));
                enemies.Add(new Boat(game, game.getDevice(), new Vector3(-500.0f, -125f, 0.0f), new Vector3(1.0f, 0.0f, 0.0f), 1.5f, 1.0f, "Resources/F_Boat", game.getEffect(), 60.0f));
            }
            // The head is told to die only when the new state is Dying; a level change on its own
            // leaves the head as it is.
            if (this.state == MapState.Dying)
            {
                head.SetState(HeadState.Dying);
            }
        }

        /// <summary>
        /// Added projectiles are updated and drawn only while Playing, and they are dropped once
        /// Done.
        /// </summary>
        public void addProjectile(Projectile proj)
        {
            projectiles.Add(proj);
        }

        /// <summary>
        /// Per frame the order is: the Start button check, the phase logic, then the water and
        /// tentacles in every phase, then the level timer.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            // Allow start button to exit the game map as well
            if (GamePad.GetState(PlayerIndex.One).Buttons.Start == ButtonState.Pressed)
            {
                game.SetState(GameState.Menu);
                // Nothing more of this map runs, so no enemy adds its particles back to the
                // components that the menu has just cleared.
                return;
            }

            // check to see if the kraken is emerging
            if (this.state == MapState.Emerging)
            {
                // Each update lifts the head and both tentacles by 1 unit until the head's Y
                // reaches -75; a head at -80 needs five more updates. After that, head.Laugh() is
                // polled every frame until it returns more than 3.
                if (this.head.GetPosition().Y < -75f)
                {
                    this.head.SetPosition(new Vector3(this.head.GetPosition().X, this.head.GetPosition().Y + 1.0f, 0.0f));
                    this.leftTentacle.SetPosition(new Vector3(this.leftTentacle.GetPosition().X, this.leftTentacle.GetPosition().Y + 1.0f, this.leftTentacle.GetPosition().Z));
                    this.rightTentacle.SetPosition(new Vector3(this.rightTentacle.GetPosition().X, this.rightTentacle.GetPosition().Y + 1.0f, this.rightTentacle.GetPosition().Z));
                }
                else if (head.Laugh() > 3)
                {
                    // Building level 1 through SetState is what creates the first enemies, so no
                    // enemies exist during Emerging.
                    SetState(MapState.Playing, LevelState.Level1);
                }
            }
            // game playing or dying logic
            else if ((this.state == MapState.Playing) || (this.state == MapState.Dying))
            {
                // Update
                foreach (Enemy e in enemies)
                {
                    e.Update(gameTime);
                }

                // Check for removable enemies
                foreach (Enemy e in enemies)
                {
                    if (e.GetState() == EnemyState.Killed)
                    {
                        // Removing from an ArrayList invalidates the foreach enumerator, so the
                        // loop stops right after one removal. If two enemies are killed on the
                        // same frame, they leave over two updates.
                        enemies.Remove(e);
                        break;
                    }
                }

                // Projectiles advance only while Playing; during Dying they stay frozen, while
                // removal of Done ones below still runs.
                if (this.state == MapState.Playing)
                {
                    // Update projectiles
                    foreach (Projectile p in projectiles)
                    {
                        p.Update(gameTime);
                    }
                }

                // Update the kraken's head
                head.Update();


                // Same one-per-frame removal as for enemies, for the same enumerator reason.
                foreach (Projectile p in projectiles)
                {
                    if (p.GetState() == ProjectileState.Done)
                    {
                        projectiles.Remove(p);
                        break;
                    }
                }


            }

            // update water
            water.Update(gameTime);

            // update kraken's tentacles
            leftTentacle.Update(gameTime);
            // Water and tentacles update in every phase, so they keep animating during Emerging
            // and Dying.
            rightTentacle.Update(gameTime);


            // timer logic
            time += gameTime.ElapsedGameTime.Milliseconds;

            // level time = 30 seconds; a dying kraken stays dead
            if ((this.state != MapState.Dying) && ((this.time / 1000) > 30))
            {
                // go to the next level
                switch (this.level)
                {
                    case (LevelState.Level1):
                        this.time = 0;
                        SetState(MapState.Playing, LevelState.Level2);
                        break;
                    case (LevelState.Level2):
                        this.time = 0;
                        SetState(MapState.Playing, LevelState.Level3);
                        break;
                    // The level 3 timeout ends the run. It rebuilds level 3's enemies and resets
                    // time to 0, so the future date banner shows again for the first two seconds
                    // of Dying.
                    case (LevelState.Level3):
                        this.time = 0;
                        SetState(MapState.Dying, LevelState.Level3);
                        break;
                    default:
                        break;
                }
            }

        }

        public void Draw()
        {
            // The HUD pass goes first. SaveStateMode.SaveState restores the device state at End,
            // so the 3D draws that follow start from the state they expect.
            game.getDevice().Clear(Color.LightBlue);


            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            // Only the three levels have a background; any other level value leaves the light blue
            // clear showing.
            if (this.level == LevelState.Level1)
            {
                spriteBatch.Draw(prehistoricBackground, new Vector2(0, 0), Color.White);
            }
            else if (level == LevelState.Level2)
            {
                // Draw modern background
                spriteBatch.Draw(modernBackground, new Vector2(0, 0), Color.White);
            }
            else if (level == LevelState.Level3)
            {
                // Draw future background
                spriteBatch.Draw(futureBackground, new Vector2(0, 0), Color.White);
            }

            // draw health
            spriteBatch.Draw(healthSprite, new Rectangle(25, 25, 80, 30), Color.White);
            // Integer division means health 100 gives 10 pearls at x 120 to 210. Each pearl is 20
            // wide on a 10 step, so they overlap. Health 95 gives 9 pearls, and anything below 10,
            // including negative values, gives none.
            for (int i = 0; i < (this.health / 10); i++)
            {
                // draw health pearl
                spriteBatch.Draw(healthPearl, new Rectangle(120 + (i * 10), 25, 20, 20), Color.White);
            }
            spriteBatch.Draw(scoreSprite, new Rectangle(810, 25, 80, 30), Color.White);
            // The score text sits just right of its label at x 810.
            spriteBatch.DrawString(buttonFont, "" + this.score, new Vector2(900, 25), new Color(230, 216, 96));
            spriteBatch.Draw(timeSprite, new Rectangle(510, 25, 80, 30), Color.White);
            // draw game time
            int minute = (time / 1000) / 60;
            // For time 75000 this gives minute 1 and second 15, shown as "1:15". Time 65000 gives
            // second 5, which becomes "1:05" below; minutes are never padded.
            int second = (time / 1000) - (60 * minute);
            string secondString = "" + second;
            // two clock digits for seconds
            if (secondString.Length == 1)
            {
                secondString = "0" + secondString;
            }
            spriteBatch.DrawString(buttonFont, "" + minute + ":" + secondString, new Vector2(600,25), new Color(230, 216, 96));
            spriteBatch.End();


            // check to see if in a game state that draws enemies
            if ((state == MapState.Playing) || (state == MapState.Dying))
            {               
                // Draw enemies
                foreach (Enemy enemy in enemies)
                {
                    enemy.Draw(game.getViewMatrix(), game.getProjectionMatrix());
                }
                // Draw all projectiles that are living
                if (state == MapState.Playing)
                {
                    foreach (Projectile projectile in projectiles)
                    {
                        projectile.Draw();
                    }
                }
            }
        
            // Draw kraken's appendages
            leftTentacle.Draw();
            rightTentacle.Draw();
            head.Draw(game.getViewMatrix(), game.getProjectionMatrix());
            water.Draw();

            // check for level date heading push
            if (time < 2000)
            {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
                switch (this.level)
                {
                    case (LevelState.Level1):
                        spriteBatch.Draw(prehistoricDate, new Vector2(300, 350), Color.White);
                        break;
                    case (LevelState.Level2):
                        spriteBatch.Draw(currentDate, new Vector2(300, 350), Color.White);
                        break;
                    case (LevelState.Level3):
                        spriteBatch.Draw(futureDate, new Vector2(300, 350), Color.White);
                        break;
                    default:
                        break;
                }
                spriteBatch.End();
            }
            // The game-over pair is drawn last, after every other pass of the frame.
            if (state == MapState.Dying)
            {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
                spriteBatch.Draw(gameOver1, new Vector2(100, 350), Color.White);
                spriteBatch.Draw(gameOver2, new Vector2(550, 350), Color.White);
                spriteBatch.End();
            }
        }

        /// <summary>
        /// Compares squared distances, which keep the same order as real distances without a square
        /// root. The strict &lt; keeps the earliest of equally close enemies. An empty list returns
        /// null. Every listed enemy counts whatever its state, including a Killed one not yet
        /// removed.
        /// </summary>
        public Enemy getClosestEnemy(Vector3 p)
        {
            Enemy closest = null;
            float closestDist = Single.PositiveInfinity;
            foreach (Enemy enemy in enemies)
            {
                Vector3 pos = enemy.GetPosition();
                float dist = (p - pos).LengthSquared();
                if (dist < closestDist)
                {
                    closest = enemy;
                    closestDist = dist;
                }
            }

            return closest;
        }
    }
}
