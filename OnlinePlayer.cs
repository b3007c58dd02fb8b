/*
 * Holds one player's data: the gamer, the showdown, the avatar description bytes, the avatar, the
 * taunt expression and an init flag. Its load, unload, update and draw overrides only call the
 * base component, while SetUpAvatar and HandleInput do nothing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

namespace Avatar_Showdown
{
    class OnlinePlayer : DrawableGameComponent
    {
        public AvatarExpression TauntExpression;
        public SignedInGamer Gamer;
        public Showdown Showdown;
        public byte[] AvatarDescription;
        public Avatar Avatar;
        public bool HasInitialized;

        /// <summary>
        /// Binds to Assets.ScreenManager.Game, so that manager must exist before construction.
        /// </summary>
        public OnlinePlayer()
            : base(Assets.ScreenManager.Game)
        {

        }
        protected override void LoadContent()
        {
            base.LoadContent();
        }

        public void SetUpAvatar() { }

        protected override void UnloadContent()
        {
            base.UnloadContent();
        }


        public virtual void HandleInput(InputState input)
        { }

        public override void Update(GameTime gameTime)
        {

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
        }
    }
}
