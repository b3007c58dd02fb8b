/*
 * Runs a networked test game on the OnlineGameScreen hooks: every gamer is tagged with a Ball,
 * local gamers steer their own ball, and each local ball is simulated and written to a packet that
 * remote copies read back. Drawing shows each ball with its gamertag, marked when hosting and
 * yellow while talking.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

namespace Avatar_Showdown
{
    class TestNetworkScreen : OnlineGameScreen
    {
        public TestNetworkScreen(NetworkSession networkSession) : base(networkSession)
        {
        }

        protected override void TagGamer(NetworkGamer gamer)
        {
            if (gamer.Tag == null)
            {
                // An existing tag is kept, so a ball is created once per gamer.
                gamer.Tag = new Ball();
            }
        }

        protected override void HandleGamerInput(LocalNetworkGamer gamer, InputState input)
        {
            Ball player = gamer.Tag as Ball;
            if (player != null) { player.HandleInput(input); }
        }

        protected override void WriteGamer(LocalNetworkGamer gamer, GameTime gameTime)
        {
            Ball player = gamer.Tag as Ball;

            if (player == null) { return; }

            // Collisions use every gamer's ball, remote ones holding the last state read from
            // packets, before this ball moves.
            player.CheckCollisions(networkSession.AllGamers);
            player.Update(gameTime);

            // Initialize.
            if (!player.hasInitialized)
            {
                player.Initialize(gamer.SignedInGamer);
                player.hasInitialized = true;
            }

            // Send local information over the network.
            packetWriter.Write(player.hasInitialized);
            packetWriter.Write(player.Color);
            packetWriter.Write(player.Position);
            packetWriter.Write(player.Velocity);
            packetWriter.Write(player.Rotation);
        }

        protected override void ReadGamer(NetworkGamer sender)
        {
            // Look up this player in our tag data.
            Ball player = sender.Tag as Ball;

            // This player may have just joined, in which case we will not
            // have created a Ball instance for him yet. Remote players can
            // be ignored until the first packet arrives with their starting
            // location.
            if (player == null) { return; }

            // Remote balls take their state straight from the packet and are never initialized
            // locally.
            player.hasInitialized = packetReader.ReadBoolean();
            player.Color = packetReader.ReadColor();
            player.Position = packetReader.ReadVector2();
            player.Velocity = packetReader.ReadVector2();
            player.Rotation = packetReader.ReadSingle();
        }

        protected override void DrawGamer(NetworkGamer gamer)
        {
            Ball player = gamer.Tag as Ball;

            if (player == null) { return; }
            player.Draw(spriteBatch);

            string tag = gamer.Gamertag;
            Color color = Color.Black;
            Vector2 origin = new Vector2(100, 150);

            if (gamer.IsHost) { tag += " (host)"; }
            if (gamer.IsTalking) { color = Color.Yellow; }

            // At scale 0.6 the origin 100, 150 is scaled too, so the text's top-left lands 60
            // pixels left of and 90 pixels above the ball's position.
            spriteBatch.DrawString(Assets.font_large, tag, player.Position, color, 0f, origin, .6f, SpriteEffects.None, 0f);
        }

        public override void Draw(GameTime gameTime)
        {
            // Clears the target to light gray before the base screen draws the gamers.
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target, Color.LightGray, 0, 0);
            base.Draw(gameTime);
        }
    }
}
