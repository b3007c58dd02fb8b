/*
 * Offers a menu for sending a fixed invitation message through the Guide's message composer,
 * either addressed to all of the sender's friends or with the recipients left for the player to
 * pick. Both send paths first check that the selecting player is signed in, is on LIVE and is not
 * blocked from communicating; otherwise a message box is pushed instead.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
namespace Avatar_Showdown
{
    class TellScreen : MenuScreen
    {
        #region Fields

        string message;
        #endregion

        public TellScreen(): base("")
        {
            // One message text is shared by both send options.
            message = "OMG! Look at Avatar Massage Online on the Indie Games channel! No way!";

            MenuEntry MESendAll = new MenuEntry(Resources.TellAll);
            MenuEntry MEChooseFromList = new MenuEntry(Resources.TellSelect);
            MenuEntry MEBack = new MenuEntry(Resources.Back);

            MESendAll.Selected += allSelected;
            MEChooseFromList.Selected += chooseSelected;
            MEBack.Selected += OnCancel;

            MenuEntries.Add(MESendAll);
            MenuEntries.Add(MEChooseFromList);
            MenuEntries.Add(MEBack);
        }

        /// <summary>
        /// Passes the gamer's friends collection as the recipients, so the composer opens with
        /// every friend already addressed.
        /// </summary>
        void allSelected(object sender, PlayerIndexEventArgs e)
        {
            SignedInGamer signedInGamer = Functions.GetSignedInGamer(e.PlayerIndex);

            if (signedInGamer != null && signedInGamer.IsSignedInToLive &&
                signedInGamer.Privileges.AllowCommunication != GamerPrivilegeSetting.Blocked)
            {
                Guide.ShowComposeMessage(e.PlayerIndex, message, signedInGamer.GetFriends());
            }
            else
            {
                ScreenManager.AddScreen(new MessageBoxScreen("you must sign in with a LIVE\nenabled gamertag to do this", false), null);
            }
        }

        /// <summary>
        /// Passes null recipients, so the player picks who receives the message inside the Guide.
        /// </summary>
        void chooseSelected(object sender, PlayerIndexEventArgs e)
        {
            SignedInGamer signedInGamer = Functions.GetSignedInGamer(e.PlayerIndex);

            if (signedInGamer != null && signedInGamer.IsSignedInToLive &&
                signedInGamer.Privileges.AllowCommunication != GamerPrivilegeSetting.Blocked)
            {
                Guide.ShowComposeMessage(e.PlayerIndex, message, null);
            }
            else
            {
                ScreenManager.AddScreen(new MessageBoxScreen("you must sign in with a LIVE\nenabled gamertag to do this", false), null);
            }

        }

        #region Update and Draw

        

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
        }
        #endregion
    }
}
