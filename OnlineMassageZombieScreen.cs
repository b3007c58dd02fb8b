/*
 * Runs the two-player massage scene over a network session. Each local gamer's MasNetData is
 * advanced from input and written into every outgoing packet in WriteGamer. Remote copies are
 * rebuilt in ReadGamer, and both paths route the data into nD1 or nD2 by GamerIndex. DrawGamer
 * builds at most one avatar per index. Update waits until every tagged gamer reports hasLoaded,
 * then drives controller rumble, shakes the avatars by their rumble levels and applies face
 * changes. Draw puts scenery under and over the avatars, adds the meters and a fade, and a gamer
 * leaving sends everyone back to the main menu.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using Gc = Microsoft.Xna.Framework.GamerServices.Guide;
#endregion

namespace Avatar_Showdown
{
    class OnlineMassageZombieScreen : OnlineGameScreen
    {
        #region Gamer Stats

        /// <summary>
        /// Grows by the first player's right-stick vector on each HandleInput pass while the
        /// session is playing, once for every local gamer in that pass.
        /// </summary>
        private Vector2 controlPosition = Vector2.Zero;

        /// <summary>
        /// Flipped by a new right-stick click; Draw calls drawHUD only while this is true.
        /// </summary>
        private bool showHud = true;

        /// <summary>
        /// Stays true until a first read has happened and every tagged gamer reports hasLoaded;
        /// until then Update only runs the zombie voices and sprite.
        /// </summary>
        private bool doNothing = true;

        /// <summary>
        /// Pixel distance from screen centre to each chair in two-player layouts; avatars use 40
        /// less, and the right avatar a further 10 less.
        /// </summary>
        private float seperation = 300f;

        /// <summary>
        /// Read once from the session properties in the constructor; chooses the Solo, Local or
        /// networked branch in rumble, avatar placement, scenery and HUD.
        /// </summary>
        private PlayMode playMode;
        #endregion

        /// <summary>
        /// Controller indices of the first and second local gamers in enumeration order; used for
        /// rumble and right-stick input.
        /// </summary>
        PlayerIndex firstPlayerIndex;
        PlayerIndex secondPlayerIndex;


        /// <summary>
        /// Loads, updates and draws the avatars that DrawMasNetData adds to it.
        /// </summary>
        private AvatarManager AvatarManager;
        /// <summary>
        /// Each is created once, lazily, from the received description of gamer index 0 or 1.
        /// </summary>
        private Avatar avatar1, avatar2;
        /// <summary>
        /// Set only when avatar2 is created; after that, timeSinceAvatarsFound adds the elapsed
        /// seconds of each active update.
        /// </summary>
        private bool avatarsFound;
        private double timeSinceAvatarsFound;

        /// <summary>
        /// Data for gamer index 0 and 1. In two-player layouts each side's shake offset and meters
        /// show the partner's values.
        /// </summary>
        private MasNetData nD1;
        MasNetData nD2;

        /// <summary>
        /// Created only in zombie mode; animated in Update and drawn behind the bed in drawScenery.
        /// </summary>
        private Sprite zombieSprite;
        /// <summary>
        /// Index 0 to 5 of the last zombie voice played, or -1 before the first one.
        /// </summary>
        int lastZombieVoiceIndex;
        /// <summary>
        /// Seconds until the next zombie voice; starts at 0.5 and is reset to a random delay after
        /// each voice.
        /// </summary>
        double zombieVoiceCountdown;


        /// <summary>
        /// Keeps the trial SellScreen from being pushed every frame while both solo meters stay at
        /// the trial maximum; cleared once either meter falls to 0.3 or lower.
        /// </summary>
        private bool hasShownSellScreen;

        /// <summary>
        /// True if any local gamer is the session host.
        /// </summary>
        bool isHost;

        /// <summary>
        /// In Live play this stays false until a remote packet parses far enough, which holds back
        /// avatar creation and the start of play; other modes start true.
        /// </summary>
        bool hasDoneFirstRead;
        bool allplayersJoined;
        /// <summary>
        /// Set by quitGame so that the session-ended check in Update cannot call quitGame a second
        /// time.
        /// </summary>
        bool endedSession;

        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        public OnlineMassageZombieScreen(NetworkSession ns)
            : base(ns)
        {         
            TransitionOnTime = TimeSpan.FromSeconds(0.3);
            TransitionOffTime = TimeSpan.FromSeconds(0.3);

            Assets.ScreenManager.DrawDojo = false;
            lastZombieVoiceIndex = -1;
            zombieVoiceCountdown = 0.5;
            isHost = false;


            // k counts local gamers, so the first two fill the first and second player slots; any
            // further local gamers count only toward the host check.
            int k = 0;
            foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
            {
                if (k == 0)
                {
                    firstPlayerIndex = gamer.SignedInGamer.PlayerIndex;
                    nD1 = gamer.Tag as MasNetData;
                }
                else if (k == 1)
                {
                    secondPlayerIndex = gamer.SignedInGamer.PlayerIndex;
                    nD2 = gamer.Tag as MasNetData;
                }
                k++;
                if(gamer.IsHost)
                {
                    isHost = true;
                }
            }

            // The zombie sprite exists only in the zombie variant; drawScenery reads its width in
            // that variant.
            if (Sts.reallyZombieMode)
            {
                zombieSprite = new Sprite(Assets.tx_zombie, 5, 4, 12, 18, 0, 17, false);
            }
          
            // nD1 and nD2 are filled later by WriteGamer and ReadGamer once each gamer's
            // GamerIndex is known.
            nD1 = nD2 = null;
            AvatarManager = new AvatarManager();
            avatar1 = avatar2 = null;

            // The boxed session property is cast straight to PlayMode, so the session must carry
            // that value before this screen is built.
            playMode = (PlayMode)networkSession.SessionProperties[(int)SessionProperties.PlayMode].Value;

            if (playMode == PlayMode.Live)
            {
                hasDoneFirstRead = false;
            }
            else
            {
                hasDoneFirstRead = true;
            }

            
            allplayersJoined = false;

            // Any gamer leaving, local or remote, ends the match through quitGame.
            networkSession.GamerLeft += new EventHandler<GamerLeftEventArgs>(quitGame);
        }

        /// <summary>
        /// Ends the session at once, resets both level counters to 1 and returns to the main menu
        /// with a disconnect message. Update also calls it with null arguments when the session is
        /// disposed or ended.
        /// </summary>
        private void quitGame(object sender, GamerLeftEventArgs e)
        {
            endedSession = true; 
            
            // quit scrren
            // Assets.ScreenManager, as the screen may not have been added yet.
            NetworkSessionComponent.EndSessionImmediately(Assets.ScreenManager);

            Sts.CurrentLevel = 1;
            Sts.LowestLevel = 1;

            MessageBoxScreen message = new MessageBoxScreen("you have been disconnected", false);
            Functions.GoToMainMenu(message, null);
        }
        #endregion

        #region Initialization

        /// <summary>
        /// Load graphics content for the game.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();
            // Gameplay assets are shared, and the flag stops a second load when another screen
            // already loaded them.
            if (!Assets.HasLoadedGameplayAssets)
            {
                Assets.LoadGamePlayAssets(content);
            }

            AvatarManager.LoadContent(content);
        }

        public override void UnloadContent()
        {
            AvatarManager.UnloadContent();

            base.UnloadContent();
        }
        #endregion

        /// <summary>
        /// Gives each gamer a fresh MasNetData unless its Tag already holds one, so the casts in
        /// the input, read, write and draw methods find data.
        /// </summary>
        protected override void TagGamer(NetworkGamer gamer)
        {
            if (gamer.Tag == null || !(gamer.Tag is MasNetData))
            {
                gamer.Tag = null;
                gamer.Tag = new MasNetData();

            }
        }

        protected override void HandleGamerInput(LocalNetworkGamer gamer, InputState input)
        {
            // Only local gamers' own data reacts to input; the partner sees the result through
            // WriteGamer.
            MasNetData myNetData = gamer.Tag as MasNetData;

            if (myNetData != null)
            {
                myNetData.HandleInput(input);
            }
        }

        // read and write network data... 
        protected override void WriteGamer(LocalNetworkGamer gamer, GameTime gameTime)
        {
            // Each call advances this gamer's data by the frame time first, so the values written
            // are the current frame's values.
            MasNetData myNetData = gamer.Tag as MasNetData;

            if (myNetData != null)
            {
                myNetData.Update(gameTime);

                // we need to attach avatar data 
                if (!myNetData.hasInitialized)
                {

                    // The first call fills the data from the signed-in gamer and takes the gamer's
                    // position in AllGamers as its id. For example, the first gamer listed gets 0
                    // and the next gets 1; higher ids are written but are never routed to nD1 or
                    // nD2.
                    myNetData.Initialize(gamer.SignedInGamer);
                    myNetData.GamerIndex = (short)networkSession.AllGamers.IndexOf(gamer);
                    // Local data counts as loaded as soon as it is initialized; Update waits for
                    // this flag on every tagged gamer.
                    myNetData.hasLoaded = true;
                }
                // write all the data for how to draw an avatar.
                packetWriter.Write(myNetData.hasInitialized);

                // The description is written once per gamer, and the read side skips it after that
                // gamer's first packet. The field order from here on must match
                // ReadGamer exactly: initialized flag, optional description, index, left rumble,
                // right rumble, face state, loaded flag.
                if (!myNetData.hasWrittenDescription)
                {
                    packetWriter.Write(myNetData.AvatarDescription);
                    myNetData.hasWrittenDescription = true;
                }

                // maybe there's a better way to give an id out, but the absolute index in the list 
                // of all gamers is unique... 
                packetWriter.Write(myNetData.GamerIndex);
                packetWriter.Write(myNetData.rumbleFactorLeft);
                packetWriter.Write(myNetData.rumbleFactorRight);
                packetWriter.Write(myNetData.faceState);
                packetWriter.Write(myNetData.hasLoaded);

                // In Solo the single local gamer always goes to nD1, whatever its GamerIndex.
                if (playMode == PlayMode.Solo)
                {
                    nD1 = myNetData;
                }
                else
                {
                    if (myNetData.GamerIndex == 0)
                    {
                        nD1 = myNetData;
                    }
                    else if (myNetData.GamerIndex == 1)
                    {
                        nD2 = myNetData;
                    }
                }

            }


        }


        protected override void ReadGamer(NetworkGamer sender)
        {
            MasNetData netData = sender.Tag as MasNetData;

            if (netData != null)
            {
                // A short or malformed packet makes the reader throw. The empty catch drops the
                // remaining fields for that gamer, and hasDoneFirstRead is left unchanged.
                try
                {
                    netData.hasInitialized = packetReader.ReadBoolean();
                    if (netData.AvatarDescription == null)
                    {
                        // Exactly 1021 bytes are read, so the description the writer sends must be
                        // that long or every later field is misaligned.
                        netData.AvatarDescription = packetReader.ReadBytes(1021);
                    }
                    netData.GamerIndex = packetReader.ReadInt16();
                    netData.rumbleFactorLeft = packetReader.ReadDouble();
                    netData.rumbleFactorRight = packetReader.ReadDouble();
                    netData.faceState = packetReader.ReadByte();
                    netData.hasLoaded = packetReader.ReadBoolean();

                    // Both branches route by GamerIndex in the same way, so host and non-host
                    // senders end up in the same slot for the same index.
                    if (sender.IsHost)
                    {
                        // set first nD
                        if (netData.GamerIndex == 0)
                        {
                            nD1 = netData;
                        }
                        else if (netData.GamerIndex == 1)
                        {
                            nD2 = netData;
                        }
                    }
                    else
                    {
                        if (netData.GamerIndex == 0)
                        {
                            nD1 = netData;
                        }
                        else if (netData.GamerIndex == 1)
                        {
                            nD2 = netData;
                        }
                    }

                    // Any packet that parses this far unlocks avatar creation and the loaded check
                    // in Live mode.
                    hasDoneFirstRead = true;
                }
                catch
                {
                }
            }

        }

        protected override void DrawGamer(NetworkGamer gamer)
        {
            MasNetData netData = gamer.Tag as MasNetData;

            DrawMasNetData(netData);
        }


        /// <summary>
        /// Creates avatar1 or avatar2 the first time data with index 0 or 1 and a description is
        /// seen after the first read. The avatars are drawn later by AvatarManager in Draw, not
        /// here.
        /// </summary>
        void DrawMasNetData(MasNetData netData)
        {
            if (netData != null && netData.AvatarDescription != null)
            {
                if (hasDoneFirstRead)
                {

                    if (avatar1 == null && netData.GamerIndex == 0)
                    {
                        avatar1 = new Avatar(netData.AvatarDescription);
                        // This is only the starting pose; once rumble is live, Update replaces the
                        // position and rotation every frame.
                        avatar1.Position = new Vector3(Sts.ScreenBoundsSafe.Center.X - 1.5f, 0, 0);
                        avatar1.Velocity = new Vector3(0, 0, 0);

                        avatar1.Rotation = new Vector3(0, MathHelper.PiOver2, 0);
                        if (Sts.reallyZombieMode)
                        {
                            avatar1.RotateHead(MathHelper.TwoPi / 5f);
                        }

                        // Applies the current face at creation and records it, so the expression
                        // loop in Update reacts only to later changes.
                        if (netData.faceState != netData.lastFaceState)
                        {
                            avatar1.SetExpression((ExpressionType)netData.faceState);
                            netData.lastFaceState = netData.faceState;
                        }
                       
                        AvatarManager.AddAvatar(avatar1);

                        // The zombie variant lies avatar1 on the bed; otherwise it sits in the
                        // chair like avatar2.
                        if (Sts.reallyZombieMode)
                        {
                            avatar1.PlayAnimation(AnimationType.Bed);
                        }
                        else
                        {
                            avatar1.PlayAnimation(AnimationType.Chair);
                        }
                    }
                    else if (avatar2 == null && netData.GamerIndex == 1)
                    {
                        avatar2 = new Avatar(netData.AvatarDescription);
                        avatar2.Position = new Vector3(Sts.ScreenBoundsSafe.Center.X + 1.5f, 0, 0);
                        avatar2.Velocity = new Vector3(0, 0, 0);
                        avatar2.Rotation = new Vector3(0, -MathHelper.PiOver2, 0);

                        if (netData.faceState != netData.lastFaceState)
                        {
                            avatar2.SetExpression((ExpressionType)netData.faceState);
                            netData.lastFaceState = netData.faceState;
                        }


                        AvatarManager.AddAvatar(avatar2);
                        avatar2.PlayAnimation(AnimationType.Chair);
                        // Set only for the second avatar, so a solo session never starts
                        // timeSinceAvatarsFound.
                        avatarsFound = true;
                    }

                }
            }
        }

        #region Game logic

        /// <summary>
        /// Updates the state of the game. This method checks the GameScreen.IsActive
        /// property, so the game will stop updating when the pause menu is active, or
        /// if you tab away to a different application.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // The voice timer runs regardless of doNothing, focus or session state.
            if (Sts.reallyZombieMode)
            {
                if (zombieVoiceCountdown <= 0)
                {
                    // The first voice is always the massage line. Later draws pick from six cues
                    // until one differs from the last, so no cue plays twice in a row. For
                    // example, with last 3, draws of 3 then 5 play moan2 with pitch lowered by
                    // 0.25.
                    if (lastZombieVoiceIndex == -1)
                    {
                        Assets.sfx_zombie_massage.Play();
                        lastZombieVoiceIndex = 0;
                    }
                    else
                    {
                        int ind = lastZombieVoiceIndex;
                        while (ind == lastZombieVoiceIndex)
                        {
                            ind = Tools.Random.Next(6);
                        }
                        lastZombieVoiceIndex = ind;
                        switch (ind)
                        {
                            case 0:
                                Assets.sfx_zombie_massage.Play();
                                break;
                            case 1:
                                Assets.sfx_avatar_brains.Play();
                                break;
                            case 2:
                                Assets.sfx_zombie_moan1.Play(1f, 0f, 0f);
                                break;
                            case 3:
                                Assets.sfx_zombie_moan1.Play(1f, -.25f, 0f);
                                break;
                            case 4:
                                Assets.sfx_zombie_moan2.Play(1f, 0f, 0f);
                                break;
                            case 5:
                                Assets.sfx_zombie_moan2.Play(1f, -.25f, 0f);
                                break;
                            default:
                                break;
                        }
                    }

                    // The next voice waits a random Tools.GetRandomFloat(5, 13) seconds.
                    zombieVoiceCountdown = Tools.GetRandomFloat(5, 13);
                }
                else
                {
                    zombieVoiceCountdown -= gameTime.ElapsedGameTime.TotalSeconds;
                }
            }
            
            if (zombieSprite != null)
            {
                zombieSprite.Update(gameTime);
            }

            // wait until everyone is connected
            if (doNothing)
            {
                // Starts false, turns true when a tagged gamer has loaded and goes back to false
                // at the first one that has not. Loaded, not loaded gives false, and with no
                // tagged gamers it stays false.
                bool allGamersloaded = false;

                foreach (NetworkGamer gamer in networkSession.AllGamers)
                {
                    MasNetData masData = gamer.Tag as MasNetData;

                    if (masData != null)
                    {
                        if (masData.hasLoaded)
                        {
                            allGamersloaded = true;
                        }
                        else
                        {
                            allGamersloaded = false;
                            break;
                        }
                    }
                }

                // Both conditions must hold; once doNothing is cleared nothing sets it again.
                if (hasDoneFirstRead)
                {
                    if (allGamersloaded)
                    {
                        doNothing = false;
                    }
                }
               
            }
            else
            {
                if (!Sts.justQuitMatch)
                {
                    if (!endedSession)
                    {
                        // if the session is disposed or is ending for some reason, end the screen before you crash
                        if (!isHost && networkSession == null || networkSession.IsDisposed || networkSession.SessionState == NetworkSessionState.Ended)
                        {
                            Sts.justQuitMatch = false;
                            quitGame(null, null);
                        }
                    }

                }


                // Solo pauses when the screen is inactive, such as under the pause menu. Networked
                // modes keep running so that partner data, rumble and avatars keep moving.
                if (IsActive || (playMode != PlayMode.Solo))
                {
                    if (avatarsFound)
                    {
                        timeSinceAvatarsFound += gameTime.ElapsedGameTime.TotalSeconds;
                    }

                    // avatars must be in scene before this section.

                    bool rumbleReal = (networkSession.SessionState == NetworkSessionState.Playing);
                    Vector3 offset1, offset2;
                    // rumble eeeeeet!! Zzzzzzzz

                    offset1 = offset2 = Vector3.Zero;

                    // Rumble, shaking and face changes happen only while the session is Playing,
                    // but AvatarManager is still updated below.
                    if (rumbleReal)
                    {
                        if (playMode == PlayMode.Solo)
                        {
                            if (nD1 != null)
                            {
                                // Solo: the player's own controller vibrates with its own values
                                // and shakes its own avatar.
                                Functions.SetRumble(firstPlayerIndex,
                                        (float)nD1.rumbleFactorLeft,
                                        (float)nD1.rumbleFactorRight);

                                offset1 = setOffset(nD1.rumbleFactorLeft, nD1.rumbleFactorRight);


                                // In trial mode the SellScreen is pushed once when both motors
                                // come within 0.0005 of Sts.MaxTrialMeter.
                                if (Gc.IsTrialMode && !hasShownSellScreen)
                                {
                                    if (nD1.rumbleFactorLeft >= Sts.MaxTrialMeter - 0.0005f &&
                                        nD1.rumbleFactorRight >= Sts.MaxTrialMeter - 0.0005f)
                                    {
                                        ScreenManager.AddScreen(new SellScreen(PlayMode.Solo), firstPlayerIndex);
                                        hasShownSellScreen = true;
                                    }
                                }

                                if (hasShownSellScreen && (nD1.rumbleFactorLeft <= .3 || nD1.rumbleFactorRight <= .3))
                                {
                                    hasShownSellScreen = false;
                                }
                            }
                        }

                        else if (playMode == PlayMode.Local)
                        {
                            if (nD1 != null && nD2 != null)
                            {
                                // Local: each controller vibrates with the other player's values,
                                // so player one feels nD2 and player two feels nD1. This is
                                // skipped while another screen has focus.
                                if (!otherScreenHasFocus)
                                {
                                    Functions.SetRumble(firstPlayerIndex,
                                        (float)nD2.rumbleFactorLeft,
                                        (float)nD2.rumbleFactorRight);
                                    Functions.SetRumble(secondPlayerIndex,
                                        (float)nD1.rumbleFactorLeft,
                                        (float)nD1.rumbleFactorRight);
                                    offset1 = setOffset(nD2.rumbleFactorLeft, nD2.rumbleFactorRight);
                                    offset2 = setOffset(nD1.rumbleFactorLeft, nD1.rumbleFactorRight);
                                }
                            }
                        }
                        else
                        {
                            //not solo (and not local)
                            if (nD1 != null && nD2 != null && !otherScreenHasFocus)
                            {
                                // Networked: the single local controller gets nD2's values on the
                                // host and nD1's values otherwise.
                                if (isHost)
                                {
                                    Functions.SetRumble(firstPlayerIndex, (float)nD2.rumbleFactorLeft, (float)nD2.rumbleFactorRight);
                                }
                                else
                                {
                                    Functions.SetRumble(firstPlayerIndex, (float)nD1.rumbleFactorLeft, (float)nD1.rumbleFactorRight);
                                }
                                offset1 = setOffset(nD2.rumbleFactorLeft, nD2.rumbleFactorRight);
                                offset2 = setOffset(nD1.rumbleFactorLeft, nD1.rumbleFactorRight);
                            }
                        }

                        // avatars          

                        Vector3 scrC = new Vector3(Sts.ScreenBoundsSafe.Center.X, -80, 0);

                        // this is a little different since both avatars
                        // are generally on the other side of the screen
                        float seperationMod = seperation - 40;
                        // Two-player avatars sit at scrC minus (seperation - 40) and plus 10 less
                        // than that. With seperation 300, avatar1 is at centre - 260 and avatar2
                        // at centre + 250, each yawed by plus or minus pi/14.
                        float yaw = MathHelper.Pi / 14f;

                        if (avatar1 != null)
                        {
                            if (playMode == PlayMode.Solo)
                            {
                                Vector3 pos;

                                // The zombie pose picks a fixed spot from the avatar's height,
                                // checking the tallest band first. A height of 1.55 fails the >
                                // 1.6 test and matches > 1.5, giving the second position.
                                if (Sts.reallyZombieMode)
                                {
                                    if (avatar1.avatarDescription.Height > 1.6f)
                                    {
                                        pos = new Vector3(Sts.ScreenBoundsSafe.Center.X + 100f, -250, 70f);
                                    }
                                    else if (avatar1.avatarDescription.Height > 1.5f)
                                    {
                                        pos = new Vector3(Sts.ScreenBoundsSafe.Center.X + 65.70763f, -248.6347f, 70f);
                                    }
                                    else if (avatar1.avatarDescription.Height > 1.48f)
                                    {
                                        pos = new Vector3(Sts.ScreenBoundsSafe.Center.X + 71.68726f, -243.9242f, 70f);
                                    }
                                    else if (avatar1.avatarDescription.Height > 1.42f)
                                    {
                                        pos = new Vector3(Sts.ScreenBoundsSafe.Center.X + 60.59568f, -245.8182f, 70f);
                                    }
                                    else
                                    {
                                        pos = new Vector3(Sts.ScreenBoundsSafe.Center.X + 30.04160f, -250.16f, 70f);
                                    }
                                    avatar1.Position = pos + offset1;
                                    avatar1.Rotation = new Vector3(0f, -MathHelper.PiOver2, 0);
                                }
                                else
                                {
                                    // Non-zombie solo sits at the scene centre, tilted forward,
                                    // plus the shake offset.
                                    avatar1.Position = scrC + offset1;
                                    avatar1.Rotation = new Vector3(-MathHelper.Pi / 16f, 0f, 0f);
                                }

                            }
                            else
                            {
                                avatar1.Position = scrC - (Vector3.UnitX * seperationMod) + offset1;
                                avatar1.Rotation = new Vector3(-MathHelper.Pi / 16f, yaw, 0);
                            }
                        }
                        if (avatar2 != null)
                        {
                            // Shrinks the gap by 10 for avatar2 only, which puts it slightly
                            // nearer the centre than avatar1.
                            seperationMod -= 10;

                            avatar2.Position = scrC + (Vector3.UnitX * seperationMod) + offset2;
                            avatar2.Rotation = new Vector3(-MathHelper.Pi / 16f, -yaw, 0);
                        }

                        // for all gamers in the session (which isn't all gamers??)... 
                        foreach (NetworkGamer gamer in networkSession.AllGamers)
                        {
                            MasNetData netData = gamer.Tag as MasNetData;

                            // Expressions are sent only when the face state changes.
                            if (netData != null && netData.faceState != netData.lastFaceState)
                            {
                                // Index 0 and 1 changes go to avatar1 and avatar2, and
                                // lastFaceState is updated so each change is applied once.
                                if (netData.GamerIndex == 0)
                                {
                                    avatar1.SetExpression((ExpressionType)netData.faceState);
                                    netData.lastFaceState = netData.faceState;
                                }
                                else if (netData.GamerIndex == 1)
                                {
                                    avatar2.SetExpression((ExpressionType)netData.faceState);
                                    netData.lastFaceState = netData.faceState;
                                }
                            }
                        }
                    }

                    // Runs whenever this block runs, even before the avatars exist or while the
                    // session is not Playing.
                    AvatarManager.Update(gameTime);
                }
            }
        }

        /// <summary>
        /// Builds a random shake that grows with rumble. For example, left 0.4 and right 0.8 give a
        /// factor of 0.6, so the random vector is scaled by 6. A new direction is drawn every
        /// frame, which makes the avatars jitter.
        /// </summary>
        private Vector3 setOffset(double left, double right)
        {
            // Shake strength is the mean of both motors.
            float factor = (float)(left + right) / 2;
            Vector3 dir = Tools.GetRandomVector3();

            return dir * 10f * factor;
        }
        #endregion

        #region Input Handling

        /// <summary>
        /// Lets the game respond to player input. Unlike the Update method,
        /// this will only be called when the gameplay screen is active.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);

            // Check game state
            if (networkSession != null && networkSession.SessionState == NetworkSessionState.Playing)
            {
                // allow all player to pause the game.

                foreach (LocalNetworkGamer localGamer in networkSession.LocalGamers)
                {
                    // Pad state is looked up by each local gamer's own controller index.
                    GamePadState padState = input.CurrentGamePadStates[(int)localGamer.SignedInGamer.PlayerIndex];

                    // A pad counts as disconnected only on the frame it goes from connected to not
                    // connected, and that opens the pause menu.
                    bool gamePadDisconnected = !padState.IsConnected &&
                                               input.GamePadWasConnected[(int)localGamer.SignedInGamer.PlayerIndex];

                    if (input.IsPauseGame(localGamer.SignedInGamer.PlayerIndex) || gamePadDisconnected)
                    {
                        ScreenManager.AddScreen(new PauseMenuScreen(networkSession), localGamer.SignedInGamer.PlayerIndex);

                        // Stops the loop, so only one pause menu opens per frame, and the
                        // remaining gamers' HUD toggle and stick input are skipped for that frame.
                        break;
                    }

                    // input.JunkPI only receives the out parameter, which is not used.
                    if (input.IsNewButtonPress(Buttons.RightStick, localGamer.SignedInGamer.PlayerIndex, out input.JunkPI))
                    {
                        showHud = !showHud;
                    }

                    // The right stick of the first player moves controlPosition; Y is flipped so
                    // pushing up gives a negative offset.
                    Vector2 cPosMod = input.CurrentGamePadStates[(int)firstPlayerIndex].ThumbSticks.Right;
                    cPosMod.Y *= -1f;
                    controlPosition += cPosMod;
                }
            }
        }
      
        public override void Draw(GameTime gameTime)
        {
            // The first batch draws the background and the lower chair, then AvatarManager draws
            // the 3D avatars over them. The second batch draws the chair arms and HUD on top, so
            // the avatars look seated.
            ScreenManager.GraphicsDevice.Clear(Color.Black);
            spriteBatch.Begin();
            spriteBatch.Draw(Assets.tx_space, Vector2.Zero, Color.White);
            drawScenery(false);
            spriteBatch.End();
            AvatarManager.Draw(gameTime);

            spriteBatch.Begin();
            drawScenery(true);
            if (showHud)
            {
                drawHUD();
            }
            spriteBatch.End();

            spriteBatch.Begin();
            Color transColor = Color.Black;
            // The overlay alpha is 255 - TransitionAlpha: a TransitionAlpha of 255 leaves it
            // clear, and 0 makes it solid black during fades.
            transColor.A = (byte)(255 - TransitionAlpha);
            spriteBatch.Draw(Assets.tx_blank, Sts.ScreenBounds, transColor);
            spriteBatch.End();

            base.Draw(gameTime);
        }

        /// <summary>
        /// top selects the chair-arms texture for the pass drawn over the avatars and the plain
        /// chair for the pass drawn under them.
        /// </summary>
        private void drawScenery(bool top)
        {
            Texture2D texture = (top) ? Assets.tx_chair_arms : Assets.tx_chair;

            Vector2 posMid = new Vector2(Sts.ScreenBounds.Center.X, 200);
            Vector2 chairPos = posMid;

            // Solo draws one chair at centre + 15, or in zombie mode the sprite and bed at fixed
            // spots in the lower pass only.
            if (playMode == PlayMode.Solo)
            {
                if (Sts.reallyZombieMode)
                {
                    float sp_dScale = 1f;
                    chairPos = new Vector2(541.5021f, 380.1338f);
                    Vector2 position = chairPos + new Vector2((float)zombieSprite.Width, 0) / 2 * sp_dScale;

                    if (!top)
                    {
                        if (zombieSprite != null)
                        {
                            zombieSprite.Draw(spriteBatch, chairPos, 0f, Color.White, sp_dScale, 0f);
                        }
                    }

                    chairPos = new Vector2(601.9967f, 423.4464f);

                    if (!top)
                    {
                        // The bed is drawn at half scale with its origin at the middle of its top
                        // edge.
                        spriteBatch.Draw(Assets.tx_bed, chairPos, null, Color.White, 0f, new Vector2(Assets.tx_bed.Width, 0f) / 2f, 0.5f, SpriteEffects.None, 0f);
                    }
                }
                else
                {
                    chairPos.X += 15;
                    spriteBatch.Draw(texture, chairPos, null, Color.White, 0f, new Vector2(Assets.tx_chair.Width, 0f) / 2f, 1.5f, SpriteEffects.None, 0f);
                }
            }
            else
            {
                // Two-player chairs sit at centre - seperation + 15 and centre + seperation, both
                // at y 200.
                chairPos.X -= seperation;
                chairPos.X += 15;
                spriteBatch.Draw(texture, chairPos, null, Color.White, 0f, new Vector2(Assets.tx_chair.Width, 0f) / 2f, 1.5f, SpriteEffects.None, 0f);
                chairPos = posMid;
                chairPos.X += seperation;
                spriteBatch.Draw(texture, chairPos, null, Color.White, 0f, new Vector2(Assets.tx_chair.Width, 0f) / 2f, 1.5f, SpriteEffects.None, 0f);
            }
        }

        /// <summary>
        /// Places the meter pair, the face-button panel with its two labels, and a top banner. Solo
        /// shows its own meters; two-player layouts show both players' meters.
        /// </summary>
        private void drawHUD()
        {
            Vector2 lowLeft = new Vector2((float)Sts.ScreenBounds.Center.X - 100, 140);

            // The zombie variant raises the meters by 40, and Solo zombie moves them further left
            // and up below.
            if (Sts.reallyZombieMode)
            {
                lowLeft.Y -= 40;
            }

            lowLeft.X = Sts.ScreenBounds.Center.X - 180;

            if (playMode == PlayMode.Solo)
            {
                Vector2 ll1 = lowLeft;

                if (Sts.reallyZombieMode)
                {
                    ll1.X -= 85.34806f;
                    ll1.Y -= 35.96671f;
                }

                if (nD1 != null)
                {
                    drawBars(ll1, (float)nD1.rumbleFactorLeft, (float)nD1.rumbleFactorRight);
                }

                // Solo puts the face-button panel at the bottom-right of the safe area and centres
                // the two labels on it, 30 above its middle and 5 below.
                Vector2 pos = new Vector2((Sts.ScreenBoundsSafe.Right - Assets.tx_faceButtons.Width),
                                            Sts.ScreenBoundsSafe.Bottom - Assets.tx_faceButtons.Height);

                spriteBatch.Draw(Assets.tx_faceButtons, pos, Color.White);
                pos.X += Assets.tx_faceButtons.Width / 2f;
                pos.Y += Assets.tx_faceButtons.Height / 2f;
                pos.Y -= 30;

                Tools.drawOutlineText(Assets.font_small, spriteBatch, Resources.Make,
                                        pos - Vector2.UnitX * Assets.font_small.MeasureString(Resources.Make).X / 2f, 2f, 8, Color.Black, Color.LightGray, 1.0f);
                pos.Y += 25;

                Tools.drawOutlineText(Assets.font_small, spriteBatch, Resources.Faces,
                                      pos - Vector2.UnitX * Assets.font_small.MeasureString(Resources.Faces).X / 2f, 2f, 8, Color.Black, Color.LightGray, 1.0f);
                // Trial mode adds a centred unlock banner 20 pixels below the top of the safe
                // area.
                if (Gc.IsTrialMode)
                {
                    Vector2 origin = Assets.font_small.MeasureString(Resources.UnlockInGame) / 2;
                    Tools.drawOutlineText(Assets.font_small, spriteBatch, Resources.UnlockInGame, new Vector2(Sts.ScreenBounds.Center.X, Sts.ScreenBoundsSafe.Top + 20 + origin.Y) - origin, 2f, 12, Color.Black, Color.White, 1f);
                }
            }
            else
            {
                // In two-player layouts the meters are mirrored: nD2's bars sit on the left and
                // nD1's on the right, matching the shake offsets offset1 and offset2.
                lowLeft.X -= seperation;

                if (nD2 != null)
                {
                    drawBars(lowLeft, (float)nD2.rumbleFactorLeft, (float)nD2.rumbleFactorRight);
                }

                // From the base x of centre - 180, the left pair sits at centre - 480. Adding 585
                // puts nD1's pair at centre + 105.
                lowLeft.X += (seperation * 2f - 15);

                if (nD1 != null)
                {
                    drawBars(lowLeft, (float)nD1.rumbleFactorLeft, (float)nD1.rumbleFactorRight);
                }

                // Two-player layouts centre the face-button panel at the bottom of the safe area
                // and always show the partner-control banner.
                Vector2 pos = new Vector2((Sts.ScreenBoundsSafe.Center.X - Assets.tx_faceButtons.Width / 2),
                                            Sts.ScreenBoundsSafe.Bottom - Assets.tx_faceButtons.Height);
                spriteBatch.Draw(Assets.tx_faceButtons, pos, Color.White);
                pos.X += Assets.tx_faceButtons.Width / 2f;
                pos.Y += Assets.tx_faceButtons.Height / 2f;
                pos.Y -= 30;

                Tools.drawOutlineText(Assets.font_small, spriteBatch, Resources.Make,
                                        pos - Vector2.UnitX * Assets.font_small.MeasureString(Resources.Make).X / 2f, 2f, 8, Color.Black, Color.LightGray, 1.0f);
                pos.Y += 25;

                Tools.drawOutlineText(Assets.font_small, spriteBatch, Resources.Faces,
                                      pos - Vector2.UnitX * Assets.font_small.MeasureString(Resources.Faces).X / 2f, 2f, 8, Color.Black, Color.LightGray, 1.0f);


                Vector2 origin = Assets.font_small.MeasureString(Resources.ControlPartner) / 2;
                Tools.drawOutlineText(Assets.font_small, spriteBatch, Resources.ControlPartner, new Vector2(Sts.ScreenBounds.Center.X, Sts.ScreenBoundsSafe.Top + 20 + origin.Y) - origin, 2f, 12, Color.Black, Color.White, 1f);

            }

         
        }

        /// <summary>
        /// Draws a left and a right meter, each an empty frame with the matching full texture
        /// cropped from the top so that the fill rises from the bottom.
        /// </summary>
        private void drawBars(Vector2 bottomLeft, float value1, float value2)
        {
            // 1.0 seems to be the max amplitude without leaving the flashy zone
            // also, .22 seems to be the minimum amplitube without leaving the green zone

            value1 = Tools.Map(value1, 0, 1, .22f, 1f);
            // Both inputs are remapped from the 0 to 1 range into 0.22 to 1 before cropping.
            value2 = Tools.Map(value2, 0, 1, .22f, 1f);

            Rectangle bounds = new Rectangle((int)bottomLeft.X, (int)bottomLeft.Y, Assets.tx_meter_l_empty.Width, Assets.tx_meter_l_empty.Height);

            spriteBatch.Draw(Assets.tx_meter_l_empty, bounds, Color.White);

            // Crops off the top (1 - value) of the height. With a height of 200 and a mapped value
            // of 0.61, the crop y is 78, so the bottom 122 pixels of the full texture are drawn 78
            // pixels down.
            Rectangle cropBounds = new Rectangle(0, (int)((bounds.Height) * (1 - value1)), bounds.Width, bounds.Height);
            cropBounds.Height -= cropBounds.Y;

            bounds.Y += cropBounds.Y;

            spriteBatch.Draw(Assets.tx_meter_l_full, new Rectangle(bounds.X, bounds.Y, bounds.Width, cropBounds.Height), cropBounds, Color.White);

            // The right meter starts 260 pixels to the right of the left one, on the same
            // baseline.
            bounds.X = (int)bottomLeft.X + 260;
            bounds.Y = (int)bottomLeft.Y;

            spriteBatch.Draw(Assets.tx_meter_r_empty, bounds, Color.White);

            cropBounds = new Rectangle(0, (int)((bounds.Height) * (1 - value2)), bounds.Width, bounds.Height);
            cropBounds.Height -= cropBounds.Y;

            bounds.Y += cropBounds.Y;

            spriteBatch.Draw(Assets.tx_meter_r_full, new Rectangle(bounds.X, bounds.Y, bounds.Width, cropBounds.Height), cropBounds, Color.White);
        }

        /// <summary>
        /// Averages the two levels and picks one of six bands, each 1/6 wide. Left 0.5 and right
        /// 0.9 average to 0.7, which falls in the fifth band.
        /// </summary>
        private string getLabel(float left, float right)
        {
            float rval;
            // scale is 0-1...
            rval = (left + right) / 2.0f;

            string labelz;

            // The bands are checked from the lowest up, and any average of 5/6 or more, including
            // values above 1, lands in the last band.
            if (rval < 1f / 6f)
            {
                labelz = "Zero";
            }
            else if (rval < 2f / 6f)
            {
                // eheheh
                labelz = "Beiber Mode";
            }
            else if (rval < 3f / 6f)
            {
                labelz = "Weak Sister Mode";
            }
            else if (rval < 4f / 6f)
            {
                labelz = "Meh Mode";
            }
            else if (rval < 5f / 6f)
            {
                // Rainbow mode! wooooo
                labelz = "Double Rainbow Mode";
            }
            else
            {
                labelz = "CalleVo Mode";
            }

            return labelz;
        }

        #endregion
    }
}
