/*
 * Holds every shared font, texture, sound, song, animation and text as public static fields that
 * screens read directly, and fills them in two phases through the content pipeline. Initialize
 * runs at startup, stores the ContentManager and graphics objects, loads the menu content
 * including the fields declared in the title part of this partial class, and builds the message
 * strings. LoadGamePlayAssets runs later, once per run behind a flag, and loads the avatar
 * animations, the two icons and the character list. Its character entries load through the manager
 * stored by Initialize, so Initialize must run first. Until a phase runs, its fields are null.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Content;

using Animation = CustomAvatarAnimation.CustomAvatarAnimationData;

namespace Avatar_Showdown
{
    static partial class Assets
    {
        #region static String
        /// <summary>
        /// Filled by loadMessages at the end of Initialize and null before that; each message is a
        /// multi-line string with explicit breaks.
        /// </summary>
        public static String jonnyMessage;
        public static String jeremyMessage;
        public static String jesseMessage;
        public static String tyMessage;
        public static String calleVoMessage;
        public static String creditsMessage;
        #endregion

        #region static SpriteFonts
        /// <summary>
        /// Loaded first in Initialize; asset names differ from field names, for example font_large
        /// comes from fonts/large_font.
        /// </summary>
        public static SpriteFont font_xl;
        public static SpriteFont font_large;
        public static SpriteFont font_small;
        #endregion

        #region static SoundEffect
        /// <summary>
        /// Loaded in Initialize from the zombie folder, except the two menu sounds, which come from
        /// the audio folder.
        /// </summary>
        public static SoundEffect sfx_zombie_massage;
        public static SoundEffect sfx_avatar_brains;
        public static SoundEffect sfx_zombie_moan1;
        public static SoundEffect sfx_zombie_moan2;
        public static SoundEffect sfx_menu_accept;
        public static SoundEffect sfx_menu_move;
        #endregion

        #region static Songs
        /// <summary>
        /// The only song; Initialize loads it as a Song, not a SoundEffect.
        /// </summary>
        public static Song song_1;
        #endregion

        #region static Texture2D
        /// <summary>
        /// Every texture in this region loads in Initialize, except icon_select and icon_locked,
        /// which wait for LoadGamePlayAssets.
        /// </summary>
        public static Texture2D tx_blank;
        public static Texture2D tx_gradient;
        public static Texture2D tx_space;
        public static Texture2D tx_spinner;
        public static Texture2D tx_checkmark;

        /// <summary>
        /// The left and right meters each have an empty and a full texture, loaded as pairs.
        /// </summary>
        public static Texture2D tx_meter_l_empty;
        public static Texture2D tx_meter_l_full;

        public static Texture2D tx_meter_r_empty;
        public static Texture2D tx_meter_r_full;

        /// <summary>
        /// tx_faceButtons is a single texture, separate from the per-button glyphs below.
        /// </summary>
        public static Texture2D tx_faceButtons;
        public static Texture2D tx_backButton;

        public static Texture2D tx_calleVoScreen;
        public static Texture2D tx_title;
        public static Texture2D tx_logo;

        /// <summary>
        /// Ad textures load from textures/ads; MainMenuScreen opens tx_showdown_ad in a popup when
        /// Y is pressed.
        /// </summary>
        public static Texture2D tx_ad_main;
        public static Texture2D tx_ad_gamertag;
        public static Texture2D tx_ad_phone;
        public static Texture2D tx_ad_twitter;

        public static Texture2D tx_sprite_bladerang;
        public static Texture2D tx_sprite_ballnchain;
        public static Texture2D tx_sprite_rifle;
        public static Texture2D tx_sprite_bladeSpin;

        public static Texture2D tx_zombie;
        public static Texture2D tx_showdown_ad;

        /// <summary>
        /// The chair, its arms and the bed load as three separate textures.
        /// </summary>
        public static Texture2D tx_chair;
        public static Texture2D tx_chair_arms;
        public static Texture2D tx_bed;

        /// <summary>
        /// Null until LoadGamePlayAssets runs, unlike the other textures here.
        /// </summary>
        public static Texture2D icon_select;
        public static Texture2D icon_locked;
        #endregion

        #region static Texture2D - Button Sprites
        /// <summary>
        /// RandomButtonTexture picks only among A, B, X and Y; the trigger and thumbstick glyphs
        /// are never returned by it.
        /// </summary>
        public static Texture2D button_A;
        public static Texture2D button_B;
        public static Texture2D button_X;
        public static Texture2D button_Y;
        public static Texture2D button_LT;
        public static Texture2D button_RT;
        public static Texture2D button_LS;
        public static Texture2D button_RS;
        #endregion

        #region static CustomAvatarAnimationData
        /// <summary>
        /// Typed through the Animation alias for CustomAvatarAnimationData; null until
        /// LoadGamePlayAssets runs.
        /// </summary>
        public static Animation av_massage;
        public static Animation av_sitting;
        public static Animation av_laying;
        public static Animation av_faint;
        public static Animation av_push;
        public static Animation av_test;
        #endregion


        /// <summary>
        /// Initialize does not set this, unlike GraphicsDevice and Graphics; Functions reads it to
        /// queue screens and to exit the game.
        /// </summary>
        public static ScreenManager ScreenManager;
        /// <summary>
        /// Set by Initialize; Functions.ResetSafeArea reads its viewport's title safe area.
        /// </summary>
        public static GraphicsDevice GraphicsDevice;
        public static GraphicsDeviceManager Graphics;
        /// <summary>
        /// Private, unlike every other field here; only Initialize writes it and only addCharacter
        /// reads it.
        /// </summary>
        static ContentManager content;


        /// <summary>
        /// Must run before any screen draws, since the static fields stay null until this loads
        /// them. The content manager is kept for addCharacter, which loads later.
        /// </summary>
        public static void Initialize(ContentManager content, GraphicsDevice graphicsDevice, GraphicsDeviceManager graphics)
        {
            // Qualified with the class name because the parameter of the same name hides the
            // static field; without it the parameter would be assigned to itself and the field
            // would stay null.
            Assets.content = content;
            GraphicsDevice = graphicsDevice;
            Graphics = graphics;

            #region Load Fonts
            font_xl = content.Load<SpriteFont>("fonts/font_xl");
            font_large = content.Load<SpriteFont>("fonts/large_font");
            font_small = content.Load<SpriteFont>("fonts/small_font");

            #endregion

            #region Load Textures
            // Loads run in order; if one asset is missing, Load throws and every field assigned
            // after it stays null.
            tx_blank = content.Load<Texture2D>("textures/blank");
            tx_gradient = content.Load<Texture2D>("textures/gradient");
            tx_logo = content.Load<Texture2D>("textures/logo");
            tx_spinner = content.Load<Texture2D>("textures/spinner");
            tx_checkmark = content.Load<Texture2D>("textures/checkmark");
            // The title textures after tx_title fill fields declared in the other part of this
            // partial class.
            tx_title = content.Load<Texture2D>("textures/title/title");
            tx_title_avatar = content.Load<Texture2D>("textures/title/title_avatar");
            tx_title_zombie = content.Load<Texture2D>("textures/title/title_zombie");
            tx_title_massage = content.Load<Texture2D>("textures/title/title_massage");
            tx_title_online = content.Load<Texture2D>("textures/title/title_online");
            tx_title_two = content.Load<Texture2D>("textures/title/title_two");

            tx_calleVoScreen = content.Load<Texture2D>("textures/callevo_screen");

            // Field and asset names differ here: tx_sprite_bladeSpin loads bladerangSpin.
            tx_sprite_bladerang = content.Load<Texture2D>("textures/animations/bladerang");
            tx_sprite_ballnchain = content.Load<Texture2D>("textures/animations/ballnchain");
            tx_sprite_bladeSpin = content.Load<Texture2D>("textures/animations/bladerangSpin");
            tx_sprite_rifle = content.Load<Texture2D>("textures/animations/rifle");

            tx_space = content.Load<Texture2D>("textures/stars");
            
            tx_chair = content.Load<Texture2D>("textures/massagechair");
            tx_chair_arms = content.Load<Texture2D>("textures/massagechair_arms");
            tx_bed = content.Load<Texture2D>("textures/massagebed");

            tx_meter_l_empty = content.Load<Texture2D>("textures/emptyMeterLeft");
            tx_meter_l_full = content.Load<Texture2D>("textures/fullMeterLeft");
            tx_meter_r_empty = content.Load<Texture2D>("textures/emptyMeterRight");
            tx_meter_r_full = content.Load<Texture2D>("textures/fullMeterRight");

            tx_faceButtons = content.Load<Texture2D>("textures/faceButtons");
            tx_backButton = content.Load<Texture2D>("textures/backbutton");

            #endregion

            #region Load Sounds
            // sfx_announce is declared in the other part of the class.
            sfx_announce = content.Load<SoundEffect>("audio/announce");
            sfx_avatar_brains = content.Load<SoundEffect>("zombie/brains");
            sfx_zombie_massage = content.Load<SoundEffect>("zombie/massage");
            sfx_zombie_moan1 = content.Load<SoundEffect>("zombie/moan1");
            sfx_zombie_moan2 = content.Load<SoundEffect>("zombie/moan2");
            // The zombie sprite sheet is a texture, but it loads in this block with the zombie
            // sounds.
            tx_zombie = content.Load<Texture2D>("zombie/zombie_sheet");

            // The menu sounds come from the audio folder, not the zombie folder.
            sfx_menu_move = content.Load<SoundEffect>("audio/MenuScroll2");
            sfx_menu_accept = content.Load<SoundEffect>("audio/cecec");

            #endregion

            #region Load Music
            song_1 = content.Load<Song>("audio/love");
            #endregion

            #region Load Ad/Menu Textures
            tx_ad_main = content.Load<Texture2D>("textures/ads/unstoppableAd");
            tx_ad_gamertag = content.Load<Texture2D>("textures/ads/gamertagPopup");
            tx_ad_phone = content.Load<Texture2D>("textures/ads/phonePopup");
            tx_ad_twitter = content.Load<Texture2D>("textures/ads/twitterpopup");
            tx_showdown_ad = content.Load<Texture2D>("textures/ads/unstoppablescreen");

            // Controller glyphs for the four face buttons, both triggers and both thumbsticks,
            // eight in all.
            button_A = content.Load<Texture2D>("textures/buttonGlyphs/xboxControllerButtonA");
            button_B = content.Load<Texture2D>("textures/buttonGlyphs/xboxControllerButtonB");
            button_X = content.Load<Texture2D>("textures/buttonGlyphs/xboxControllerButtonX");
            button_Y = content.Load<Texture2D>("textures/buttonGlyphs/xboxControllerButtonY");
            button_LT = content.Load<Texture2D>("textures/buttonGlyphs/xboxControllerLeftTrigger");
            button_RT = content.Load<Texture2D>("textures/buttonGlyphs/xboxControllerRightTrigger");
            button_LS = content.Load<Texture2D>("textures/buttonGlyphs/xboxControllerLeftThumbstick");
            button_RS = content.Load<Texture2D>("textures/buttonGlyphs/xboxControllerRightThumbstick");

            #endregion

            #region Load Messages
            // The bios and credits use only "\n" breaks, so the drawing code must wrap on those
            // and not on width.
            loadMessages();
            #endregion
        }

        /// <summary>
        /// Set to true before loading starts, so if a load throws, a later call will not retry and
        /// the remaining fields stay null.
        /// </summary>
        public static bool HasLoadedGameplayAssets = false;

        /// <summary>
        /// Loads at most once per run. AvatarManager.LoadContent calls this before it reads the
        /// animations, which are null until it does.
        /// </summary>
        public static void LoadGamePlayAssets(ContentManager content)
        {
            // Returns at once if the flag is set, so a second call loads nothing and keeps the
            // existing objects.
            if (!HasLoadedGameplayAssets)
            {
                HasLoadedGameplayAssets = true;

                #region Load Character Animations
                // Animations load through the content parameter, while the character icons below
                // go through the field stored by Initialize; MainMenuScreen passes the game's own
                // Content.
                av_massage = content.Load<Animation>("avatarbones/super_massage");
                av_sitting = content.Load<Animation>("avatarbones/sitting");
                av_laying = content.Load<Animation>("avatarbones/laying");
                av_faint = content.Load<Animation>("avatarbones/Faint");
                av_push = content.Load<Animation>("avatarbones/Push");
                // av_test shares the push animation, so both fields refer to one object.
                av_test = av_push;
                #endregion

                // Both icons come from textures/icon, the same folder addCharacter reads.
                icon_select = content.Load<Texture2D>("textures/icon/icon_select");
                icon_locked = content.Load<Texture2D>("textures/icon/icon_locked");

                #region Load File List

                // Each first load replaces the character list, so entries exist only for the icons
                // added here.
                Descriptions.Characters = new List<Character>();
                // Entries stay in this order, icon_mom first, each pairing an icon file with a
                // name passed to Character.
                addCharacter("icon_mom", "mom");
                addCharacter("icon_hot", "girl");
                #endregion
            }
        }

        /// <summary>
        /// The icon name is a file under textures/icon; the second name goes unchanged into the
        /// Character.
        /// </summary>
        private static void addCharacter(String iconName, String fileName)
        {
            // Uses the stored content field, not a parameter, so it throws NullReferenceException
            // if Initialize never ran. Example: iconName icon_mom loads textures/icon/icon_mom.
            Descriptions.Characters.Add(new Character(content.Load<Texture2D>("textures/icon/" + iconName), fileName));
        }

        /// <summary>
        /// Assigns all six message fields; the text ends lines with explicit breaks and puts a
        /// blank line between sections.
        /// </summary>
        private static void loadMessages()
        {
            // Each bio ends with a heading line and then the gamertag on its own line, with no
            // trailing break.
            jonnyMessage =
"Alex is our longhaired code monkey. He has lots of\n" +
"weird and wacky ideas, and is clinically diagnosed as\n" +
"having a \"morphanoid appearance.\" He's also the only\n" +
"one who actually does any work.\n\n"+
"Favorite game of all time: Perfect Dark\n\n" +
"Gamertag:\n" +
"Sample Coder Alex";


            jeremyMessage =
"Sam is in charge of marketing and also does\n" +
"graphics and stuff.  He enjoys acting a foul on the\n" +
"internet. His life-long goal is to make a football\n" +
"game that's better than Madden.\n\n" +
"Favorite game of all time: Ocarina of Time\n\n" +
"Gamertag:\n" +
"Sample Studio Tag";


            tyMessage =
"Chris is the epitome of a perfectionist and easily the\n" +
"smartest man in the world. For now, he helps out with\n" +
"design, business, and testing... and making sure we've\n" +
"heard every lame pun he thinks up.\n\n" +
"Favorite game of all time: Shenmue II\n\n" +
"Gamertag:\n" +
"Sample Punster Chris";


            jesseMessage =
"Pat represents our cultural diversity. He's also our\n" +
"official reference model for the spriting animations in\n" +
"Unstoppable.\n\n" +
"Favorite game of all time: Modern Warfare 2\n\n" +
"Gamertag:\n" +
"xX Sample Pat Xx";


            // Unlike the bios, this message ends with a trailing break after its last line.
            calleVoMessage =
"We're CalleVo, and we're the next big thing to\n" +
"happen to the gaming industry. Get ready for\n" +
"controversy, sex scandals, and awesome games.\n\n" +
"We have many different games \"in the works,\"\n" +
"including first-person shooters, metroidvanias,\n" +
"horror games, football games, and much more.\n" +
"It would be wise of you to pay attention to us,\n" +
"so check yo' self:\n\n"+
"studio.example\n" +
"youtube.com/samplestudio\n" +
"twitter.com/samplestudio\n" +
"facebook.com/samplestudio\n";



            // Continuation lines are indented with four spaces, and the last line has no trailing
            // break.
            creditsMessage =
"Programming by Alex Morgan\n\n" +
"Marketing & additional design by\n" +
"Sam Morgan and Chris Walker\n\n" +
"Original CalleVo logo by Dana Hill\n" +
"    danahill.example\n\n" +
"Sound Effect by Lee Parker of Sample Sound Crew\n" +
"    samplemusic.example & soundcrew.example\n\n" +
"Dojo background by SampleModeler at TurboSquid";
        }

        /// <summary>
        /// Has no body; calling it loads nothing.
        /// </summary>
        public static void LoadUnstoppableVideo()
        {
        }

        public static void LoadShowdownVideo()
        {
        }

        public static void UnloadVideo()
        {
        }


        /// <summary>
        /// Has no body, so the gameplay fields and HasLoadedGameplayAssets keep their values after
        /// a call.
        /// </summary>
        public static void UnloadGamePlayAssets()
        {
        }

        /// <summary>
        /// Get a random texture for a button
        /// </summary>
        public static Texture2D RandomButtonTexture()
        {
            // Next(4) returns 0 to 3, so the default branch never runs; it is there only so every
            // path returns.
            switch (Tools.Random.Next(4))
            {
                // Each of the four face buttons has a one-in-four chance.
                case 0:
                    return button_A;
                case 1:
                    return button_B;
                case 2:
                    return button_X;
                case 3:
                    return button_Y;
                default:
                    return button_Y;
            }
        }
    }
}
