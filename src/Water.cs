using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace Kraken
{
    /// <summary>
    /// Three rows of wave sprites that slide back and forth against each other to make the sea
    /// shimmer.
    /// </summary>
    class Water
    {
        private SpriteBatch spriteBatch;
        private Texture2D waterSprite;
        private float highlightColor;
        private float highlightDirection;

        public Water(Game game)
        {
            this.spriteBatch = new SpriteBatch(game.getDevice());
            this.waterSprite = game.getContent().Load<Texture2D>("Resources/wave");
            this.highlightColor = 0.0f;
            this.highlightDirection = 0.2f;
        }

        public void Update(GameTime gameTime)
        {
            this.highlightColor += this.highlightDirection;

            // highlightColor swings between 0 and 50 at 0.2 per update, about 250 updates each
            // way; it is a pixel offset, not a colour.
            if (this.highlightColor >= 50 || this.highlightColor <= 0)
            {
                this.highlightDirection *= -1;
            }
        }

        public void Draw()
        {
            // SaveState keeps the render state that the 3D drawing relies on.
            this.spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);

            int x;
            //draw light front (goes far from the map)
            for (x = -1; x < 10; x++)
            {
                spriteBatch.Draw(waterSprite, new Vector2(x * 200 + highlightColor, 468.0f), Color.Blue);
            }

            //draw dark middle
            for (x = -1; x < 10; x++)
            {
                // The middle row moves against the other two, and its 20-pixel shift staggers the
                // crests.
                spriteBatch.Draw(waterSprite, new Vector2(x * 200 - highlightColor + 20, 464.0f), Color.CornflowerBlue);
            }

            //draw light end (comes close to map)
            for (x = -1; x < 10; x++)
            {
                spriteBatch.Draw(waterSprite, new Vector2(x * 200 + highlightColor + 40, 460.0f), Color.LightBlue);
            }

            this.spriteBatch.End();
        }
    }
}
