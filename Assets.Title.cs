/*
 * Holds the title screen's shared sound, textures and avatars as public static fields on one part
 * of a partial class; nothing here loads them, so each stays null until assigned.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;

namespace Avatar_Showdown
{
    static partial class Assets
    {
        //SOUND EFFECTS
        public static SoundEffect sfx_announce;

        //TEXTURES
        public static Texture2D tx_title_avatar, tx_title_zombie,
                                tx_title_massage, tx_title_online,
                                tx_title_two;

        //AVATARS
        public static Avatar jonnyAv, jesseAv, jeremyAv, tyAv;
        
        /// <summary>
        /// A single static instance, so reassigning it changes what every reader of Assets sees.
        /// </summary>
        public static AvatarManager MeetManager;
    }
}
