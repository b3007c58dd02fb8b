/*
 * A drawable, updatable component that also takes a message with parameters.
 */
#pragma warning disable 109


namespace Avatar_Showdown {
	internal interface IMessageDisplay : Microsoft.Xna.Framework.IDrawable, Microsoft.Xna.Framework.IUpdateable {
		void ShowMessage(string message, params object[] parameters);
	}
}
