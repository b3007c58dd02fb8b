using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;

namespace Avatar_Showdown
{
    /// <summary>
    /// Static holder for content shared by every screen. Initialize must run before any screen
    /// reads these fields, because they stay null until then.
    /// </summary>
    static class Assets
    {
        /// <summary>
        /// The credit texts use the names they are stored under, and those are not the names inside
        /// the text. Keep each field paired with the text it already holds.
        /// </summary>
        public static string jonnyMessage, jeremyMessage, jesseMessage,
                             tyMessage, calleVoMessage, creditsMessage;
        
         //FONTS
        public static SpriteFont font_xl, font_large, font_small;
        
        //SOUND EFFECTS
        public static SoundEffect sfx_announce,
                                  sfx_zombie_massage, sfx_avatar_brains,
                                  sfx_zombie_moan1, sfx_zombie_moan2,
                                  sfx_menu_accept, sfx_menu_move;
        
        //SONGS
        public static Song song_1;
        
        //TEXTURES
        public static Texture2D tx_blank,
                                tx_gradient,
		                          tx_space,
                                tx_spinner,
                                tx_checkmark,
                                tx_meter_l_empty,
                                tx_meter_l_full,
                                tx_meter_r_empty,
                                tx_meter_r_full,
                                tx_faceButtons,
                                tx_backButton,
                                tx_calleVoScreen,
                                tx_title_avatar, tx_title_zombie,
                                tx_title_massage, tx_title_online,
                                tx_title_two,
                                tx_logo,
                                tx_zombie,
                                tx_chair, tx_chair_arms, tx_bed,
                                button_A, button_B, button_X, button_Y,
                                button_LT, button_RT,
                                button_LS, button_RS;
        
        //AVATAR ANIMATIONS
        public static CustomAvatarAnimation.CustomAvatarAnimationData av_massage,
                                                                      av_sitting,
                                                                      av_laying,
                                                                      av_faint,
                                                                      av_push,
                                                                      av_test;
        
        //AVATARS
        public static Avatar jonnyAv, jesseAv, jeremyAv, tyAv;
        
        /// <summary>
        /// Set at the start of LoadGamePlayAssets, so it reads true even if one of the loads below
        /// throws partway through.
        /// </summary>
        public static bool HasLoadedGameplayAssets = false;
        
        /// <summary>
        /// Nothing in these files assigns this field.
        /// </summary>
        public static AvatarManager MeetManager;
        
        /// <summary>
        /// Static handles so that screens and helpers can reach the screen manager and the graphics
        /// objects without passing them around.
        /// </summary>
        public static ScreenManager ScreenManager;
        public static GraphicsDevice GraphicsDevice;
        public static GraphicsDeviceManager Graphics;
        static ContentManager content;
        /// <summary>
        /// Loads the content that menus, the splash and the victory screen need. Every asset name
        /// must exist in the content project, or Load throws ContentLoadException.
        /// </summary>
        public static void Initialize(ContentManager content,
                                      GraphicsDevice graphicsDevice,
                                      GraphicsDeviceManager graphics)
        {
            // The manager is kept, but LoadGamePlayAssets takes its own manager as a parameter and
            // does not use this one.
            Assets.content = content;
            GraphicsDevice = graphicsDevice;
            Graphics = graphics;
            
            //FONTS
            font_xl = content.Load<SpriteFont>("fonts/font_xl");
            // The field names and the asset names differ: font_large loads "large_font". Edit the
            // string, not the field, when an asset is renamed.
            font_large = content.Load<SpriteFont>("fonts/large_font");
            font_small = content.Load<SpriteFont>("fonts/small_font");
            
            //TEXTURES
            tx_blank = content.Load<Texture2D>("textures/blank");
		        tx_gradient = content.Load<Texture2D>("textures/gradient");
            tx_logo = content.Load<Texture2D>("textures/logo");
            tx_spinner = content.Load<Texture2D>("textures/spinner");
            tx_checkmark = content.Load<Texture2D>("textures/checkmark");
            
            tx_title_avatar = content.Load<Texture2D>("textures/title/title_avatar");
            tx_title_zombie = content.Load<Texture2D>("textures/title/title_zombie");
            tx_title_massage = content.Load<Texture2D>("textures/title/title_massage");
            tx_title_online = content.Load<Texture2D>("textures/title/title_online");
            tx_title_two = content.Load<Texture2D>("textures/title/title_two");
            
            tx_calleVoScreen = content.Load<Texture2D>("textures/callevo_screen");          
            
            // tx_space is the starfield that the victory screen stretches over the whole screen.
            tx_space = content.Load<Texture2D>("textures/stars");

            tx_chair = content.Load<Texture2D>("textures/massagechair");
            tx_chair_arms = content.Load<Texture2D>("textures/massagechair_arms");
            tx_bed = content.Load<Texture2D>("textures/massagebed");
            
            // This is a sheet holding several frames. Whoever draws it picks source rectangles, so
            // a new layout here must match that drawing code.
            tx_zombie = content.Load<Texture2D>("textures/zombie_sheet");
            
            tx_meter_l_empty = content.Load<Texture2D>("textures/emptyMeterLeft");
            tx_meter_l_full = content.Load<Texture2D>("textures/fullMeterLeft");
            tx_meter_r_empty = content.Load<Texture2D>("textures/emptyMeterRight");
            tx_meter_r_full = content.Load<Texture2D>("textures/fullMeterRight");
            
            tx_faceButtons = content.Load<Texture2D>("textures/faceButtons");
            tx_backButton = content.Load<Texture2D>("textures/backbutton");


            //SOUND EFFECTS
            sfx_announce = content.Load<SoundEffect>("audio/announce");
            sfx_avatar_brains = content.Load<SoundEffect>("audio/brains");
            sfx_zombie_massage = content.Load<SoundEffect>("audio/massage");
            sfx_zombie_moan1 = content.Load<SoundEffect>("audio/moan1");
            sfx_zombie_moan2 = content.Load<SoundEffect>("audio/moan2");
            sfx_menu_move = content.Load<SoundEffect>("audio/MenuScroll2");
            // The menu accept sound is stored under this asset name. Keep the name matching the
            // content file.
            sfx_menu_accept = content.Load<SoundEffect>("audio/cecec");
            
            //SONGS
            song_1 = content.Load<Song>("audio/love");
            
            //BUTTON ICONS
            button_A = content.Load<Texture2D>("textures/buttonGlyphs/xboxControllerButtonA");
            // Button glyphs are stored as separate textures, and RandomButtonTexture chooses among
            // A, B, X and Y.
            button_B = content.Load<Texture2D>("textures/buttonGlyphs/xboxControllerButtonB");
            button_X = content.Load<Texture2D>("textures/buttonGlyphs/xboxControllerButtonX");
            button_Y = content.Load<Texture2D>("textures/buttonGlyphs/xboxControllerButtonY");
            button_LT = content.Load<Texture2D>("textures/buttonGlyphs/xboxControllerLeftTrigger");
            button_RT = content.Load<Texture2D>("textures/buttonGlyphs/xboxControllerRightTrigger");
            button_LS = content.Load<Texture2D>("textures/buttonGlyphs/xboxControllerLeftThumbstick");
            button_RS = content.Load<Texture2D>("textures/buttonGlyphs/xboxControllerRightThumbstick");
            
            //OTHER STUFF
            loadMessages();
        }
        
        /// <summary>
        /// Uses the content manager it is given. The loaded animations live as long as that manager
        /// does.
        /// </summary>
        public static void LoadGamePlayAssets(ContentManager content)
        {
            HasLoadedGameplayAssets = true;
            
            //AVATAR ANIMATIONS
            av_massage = content.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("avatarbones/massage");
            av_sitting = content.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("avatarbones/sitting");
            av_laying = content.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("avatarbones/laying");
            av_faint = content.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("avatarbones/Faint");
            av_push = content.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("avatarbones/Push");
            // av_test points at the same data as av_push. It is not a separate asset.
            av_test = av_push;
        }
        
        /// <summary>
        /// Verbatim strings keep their line breaks, so the way each text wraps on screen is the way
        /// it is written here. A doubled quote inside them draws as one quote mark.
        /// </summary>
        private static void loadMessages()
        {
            jonnyMessage =
@"Sam is our longhaired code monkey. He has lots of
weird and wacky ideas, and is clinically diagnosed as
having a ""morphanoid appearance."" He's also the only
one who actually does any work.

Favorite game of all time: Perfect Dark

Gamertag:
Longhair Sam";
    
       jeremyMessage =
@"Alex is in charge of marketing and also does
graphics and stuff.  He enjoys acting a foul on the
internet. His life-long goal is to make a football
game that's better than Madden.

Favorite game of all time: Ocarina of Time

Gamertag:
Carter Plays";
    
       tyMessage =
@"Lee is the epitome of a perfectionist and easily the
smartest man in the world. For now, he helps out with
design, business, and testing... and making sure we've
heard every lame pun he thinks up.

Favorite game of all time: Shenmue II

Gamertag:
Pun Master Lee";
    
        jesseMessage =
@"Chris represents our cultural diversity. He's also our
official reference model for the spriting animations in
Unstoppable.

Favorite game of all time: Modern Warfare 2

Gamertag:
Quiet Chris";
    
        calleVoMessage =
@"We're CalleVo, and we're the next big thing to
happen to the gaming industry. Get ready for
controversy, sex scandals, and awesome games.

We have many different games ""in the works,""
including first-person shooters, metroidvanias,
horror games, football games, and much more.
It would be wise of you to pay attention to us,
so check yo' self:

jforcegames.example
youtube.com/jforcegames
twitter.com/jforcegames
facebook.com/jforcegames
";

        creditsMessage =
@"Programming by Sam Carter

Marketing & additional design by
Alex Carter and Lee Morgan

Original CalleVo logo by Dana Whitfield
    dana-whitfield.example

Sound Effect by Pat Rowe of Corner Street Crew
    rowe-music.example & cornerstreetcrew.example

Dojo background by Modeler3D at TurboSquid";
    
        }
        
        /// <summary>
        /// These hooks are empty bodies. Calling them does nothing.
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

        public static void UnloadGamePlayAssets()
        {
            
        }
        
        /// <summary>
        /// Random.Next(4) returns 0 to 3, so each of the four face buttons comes up with a chance
        /// of one in four.
        /// </summary>
        public static Texture2D RandomButtonTexture()
        {
            int rand = Tools.Random.Next(4);
            if(rand == 0) return button_A;
            if(rand == 1) return button_B;
            if(rand == 2) return button_X;
            return button_Y;
        }
             
    }
}
