/*
 * Runs a networked massage scene in which each gamer's rumble levels are shared over the session
 * and played on controllers, drawn as meters and shown as avatar shake. The networking overrides
 * give each gamer a MasNetData, fill it from local input or from packets, and point nD1 and nD2 at
 * the data for gamer index 0 and index 1. DrawMasNetData builds one avatar per index once that
 * gamer's description has arrived. Update waits in a loading state until every tagged gamer has
 * loaded, then maps the shared rumble to pads, avatar positions and faces each frame. Draw layers
 * background, scenery, avatars, chair arms, HUD and a fade, and in zombie mode a solo player
 * shares the scene with a star avatar kept at slot 0.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace Avatar_Showdown
{
    class OnlineMassageScreen : OnlineGameScreen
    {
        #region Fields

        /// <summary>
        /// Read from the session properties in the constructor; Solo, Local and Live each take
        /// their own path for rumble, layout and HUD.
        /// </summary>
        private PlayMode playMode;

        /// <summary>
        /// Player indexes of the first and second local gamers in session order; firstPlayerIndex
        /// also picks the pad for solo rumble and the right-stick read in HandleInput.
        /// </summary>
        private PlayerIndex firstPlayerIndex;
        private PlayerIndex secondPlayerIndex;

        /// <summary>
        /// Holds every avatar drawn here; in zombie mode slot 0 is the star avatar, which
        /// starAvatar reads.
        /// </summary>
        private AvatarManager AvatarManager;
        private Avatar avatar1, avatar2;
        /// <summary>
        /// Set only when avatar2 is created, so in solo play it stays false and
        /// timeSinceAvatarsFound never counts.
        /// </summary>
        private bool avatarsFound;
        private double timeSinceAvatarsFound;

        Avatar starAvatar { get { return AvatarManager.avatars[0]; } }

        /// <summary>
        /// Shared data for gamer index 0 and index 1, assigned in WriteGamer and ReadGamer; each
        /// stays null until data for that index has been seen, so the code checks them for null
        /// before use.
        /// </summary>
        MasNetData nD1, nD2;



        /// <summary>
        /// Index into the star descriptions, copied from Sts.StarLevel on load; only levels 0 and 1
        /// have a fixed star position.
        /// </summary>
        private int starLevel;

        private string starMessage;

        Vector2 controlPosition = Vector2.Zero;

        bool showHud = true;

        int numStars;

        /// <summary>
        /// Set when a trial sell screen opens, so it opens once each time the meters reach the
        /// trial maximum.
        /// </summary>
        bool hasShownSellScreenLeft, hasShownSellScreenRight;

        bool isHost;
        /// <summary>
        /// Gates avatar creation and the start of play; it starts true for Solo and Local and is
        /// set by the first packet read in a Live session.
        /// </summary>
        bool hasDoneFirstRead;
        /// <summary>
        /// True while the screen waits for all gamers to load; Update does nothing else until it
        /// clears.
        /// </summary>
        bool doNothing = true;
        bool allplayersJoined;
        /// <summary>
        /// Set by quitGame so the lost-session check in Update doesn't run it a second time.
        /// </summary>
        bool endedSession;

        /// <summary>
        /// Distance of each seat from the screen center, used for both chairs and both sets of
        /// meters.
        /// </summary>
        float seperation = 300f;

        /// <summary>
        /// Seconds since the last sell screen, only counted while below 100 so it stays bounded.
        /// </summary>
        double sellTimer;





        #endregion

        #region Initialization


        /// <summary>
        /// Picks up the local gamers and the session mode, and hooks GamerLeft so any departing
        /// gamer ends the match.
        /// </summary>
        public OnlineMassageScreen(NetworkSession ns)
            : base(ns)
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.3);
            TransitionOffTime = TimeSpan.FromSeconds(0.3);

            Assets.ScreenManager.DrawDojo = false;

            // Trial mode only offers the trial number of stars; the full game offers one per
            // character description.
            numStars = Guide.IsTrialMode ? Sts.TrialNumStars : Descriptions.Characters.Count;
            isHost = false;

            int i = 0;
            // Only the first two local gamers are recorded; isHost becomes true if any local gamer
            // hosts the session.
            foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
            {

                if (i == 0)
                {

                    firstPlayerIndex = gamer.SignedInGamer.PlayerIndex;
                    nD1 = gamer.Tag as MasNetData;

                }
                else if (i == 1)
                {

                    secondPlayerIndex = gamer.SignedInGamer.PlayerIndex;
                    nD2 = gamer.Tag as MasNetData;

                }
                i++;

                if (gamer.IsHost)
                {
                    isHost = true;
                }

            }
            // nD1 and nD2 are filled later by WriteGamer and ReadGamer, according to GamerIndex.
            nD1 = nD2 = null;





            AvatarManager = new AvatarManager();


            avatar1 = avatar2 = null;

            playMode = (PlayMode)networkSession.SessionProperties[(int)SessionProperties.PlayMode];

            // A Live session must wait for a remote packet before avatars are built; in Solo and
            // Local every gamer is local, so no read is awaited.
            if (playMode.Equals(PlayMode.Live))
            {
                hasDoneFirstRead = false;
            }
            else
            {
                hasDoneFirstRead = true;
            }

            allplayersJoined = false;


            // Any gamer leaving ends the match on this machine.
            networkSession.GamerLeft += quitGame;
        }

        /// <summary>
        /// Ends the session, resets the level counters to 1 and returns to the main menu with a
        /// disconnect message; Update calls it with null arguments, which it never reads.
        /// </summary>
        private void quitGame(object sender, GamerLeftEventArgs e)
        {

            // Set first so the check in Update can't trigger a second call.
            endedSession = true;
            // Assets.ScreenManager, as the screen may not have been added yet.
            NetworkSessionComponent.EndSessionImmediately(Assets.ScreenManager);
            Sts.CurrentLevel = 1;
            Sts.LowestLevel = 1;

            MessageBoxScreen errorScreen =
                new MessageBoxScreen("you have been disconnected", false);

            //quit the match
            Functions.GoToMainMenu(errorScreen, null);



        }


        /// <summary>
        /// Gameplay assets are loaded once and shared between screens; in zombie mode the star
        /// avatar is chosen and created from the stored star level.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();
            if (!Assets.HasLoadedGameplayAssets) Assets.LoadGamePlayAssets(content);

            AvatarManager.LoadContent(content);

            if (Sts.zombieMode)
            {
                starLevel = Sts.StarLevel;
                selectNewStar();
            }
        }

        public override void UnloadContent()
        {
            AvatarManager.UnloadContent();
            base.UnloadContent();
        }


        #endregion

        #region Networking Overrides

        /// <summary>
        /// Gives each gamer a new MasNetData unless it already carries one, so existing state
        /// survives being tagged again.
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

            // Gamers without MasNetData ignore input.
            MasNetData netData = gamer.Tag as MasNetData;

            if (netData != null)
            {
                netData.HandleInput(input);
            }


        }

        /// <summary>
        /// Sends this local gamer's state in a fixed field order and points nD1 or nD2 at it.
        /// </summary>
        protected override void WriteGamer(LocalNetworkGamer gamer, GameTime gameTime)
        {

            MasNetData netData = gamer.Tag as MasNetData;

            if (netData != null)
            {

                netData.Update(gameTime);

                // On the first write the data is set up, its GamerIndex fixed to the gamer's
                // position in AllGamers, and it is marked loaded so the wait in Update can end;
                // the gamer first in AllGamers gets index 0.
                if (!netData.hasInitialized)
                {
                    netData.Initialize(gamer.SignedInGamer);
                    netData.GamerIndex = (short)networkSession.AllGamers.IndexOf(gamer);
                    netData.hasLoaded = true;
                }

                packetWriter.Write(netData.hasInitialized);

                if (!netData.hasWrittenDescription)
                {
                    // The description is written once per gamer, in its first packet. The reader
                    // skips it once it has a copy, so the field order here must match ReadGamer
                    // exactly.
                    packetWriter.Write(netData.AvatarDescription);
                    netData.hasWrittenDescription = true;
                }
                // The reader takes GamerIndex as a short, the rumble factors as doubles and
                // faceState as a byte, so a type changed here must change in ReadGamer too.
                packetWriter.Write(netData.GamerIndex);
                packetWriter.Write(netData.rumbleFactorLeft);
                packetWriter.Write(netData.rumbleFactorRight);
                packetWriter.Write(netData.faceState);
                packetWriter.Write(netData.hasLoaded);

                // In solo play the one gamer's data is always nD1, whatever its index.
                if (playMode == PlayMode.Solo)
                {
                    nD1 = netData;
                }
                else
                {
                    if (netData.GamerIndex == 0) { nD1 = netData; }
                    else if (netData.GamerIndex == 1) { nD2 = netData; }
                }
            }

        }

        /// <summary>
        /// Reads one sender's packet into its MasNetData in the order WriteGamer writes it, then
        /// routes it to nD1 or nD2 by the index it carries.
        /// </summary>
        protected override void ReadGamer(NetworkGamer sender)
        {

            MasNetData netData = sender.Tag as MasNetData;

            if (netData != null)
            {

                try
                {
                    netData.hasInitialized = packetReader.ReadBoolean();
                    // A byte array is written with no length in front, so the fixed 1021-byte read
                    // has to equal the description's size.
                    if (netData.AvatarDescription == null)
                    {
                        // The description is only read while the local copy is null, which mirrors
                        // the writer sending it once per gamer. If that pairing is broken, every
                        // field after it is read from the wrong offset.
                        netData.AvatarDescription = packetReader.ReadBytes(1021);
                    }
                    netData.GamerIndex = packetReader.ReadInt16();
                    netData.rumbleFactorLeft = packetReader.ReadDouble();
                    netData.rumbleFactorRight = packetReader.ReadDouble();
                    netData.faceState = packetReader.ReadByte();
                    netData.hasLoaded = packetReader.ReadBoolean();

                    if (netData.GamerIndex == 0)
                    {
                        nD1 = netData;
                    }
                    else if (netData.GamerIndex == 1)
                    {
                        nD2 = netData;
                    }

                    // A successful read from any sender opens the Live gate that DrawMasNetData
                    // checks.
                    hasDoneFirstRead = true;
                }
                catch (Exception e)
                {


                }

            }
        }

        /// <summary>
        /// Creates the gamer's avatar from the received network data
        /// </summary>
        protected override void DrawGamer(NetworkGamer gamer)
        {

            MasNetData netData = gamer.Tag as MasNetData;

            DrawMasNetData(netData);

        }

        /// <summary>
        /// Builds each avatar once, the first time data for index 0 or 1 carries a description
        /// after the first read; calls for an avatar that already exists do nothing.
        /// </summary>
        private void DrawMasNetData(MasNetData netData)
        {

            if (netData != null && netData.AvatarDescription != null)
            {
                if (hasDoneFirstRead)
                {
                    if (avatar1 == null && netData.GamerIndex == 0)
                    {

                        // The starting position and facing are replaced by Update once play
                        // starts.
                        avatar1 = new Avatar(netData.AvatarDescription);

                        avatar1.Position = new Vector3(Sts.ScreenBoundsSafe.Center.X - 1.5f, 0f, 0f);
                        avatar1.Velocity = new Vector3(0f, 0f, 0f);
                        avatar1.Rotation = new Vector3(0f, MathHelper.PiOver2, 0f);
                        // In zombie mode avatar 1 has its head turned 2π/5
                        // and plays the bed animation instead of the chair animation.
                        if (Sts.zombieMode) avatar1.RotateHead(MathHelper.TwoPi / 5f);

                        // The current face is applied at creation and recorded in lastFaceState so
                        // Update doesn't apply it again.
                        if (netData.faceState != netData.lastFaceState)
                        {

                            avatar1.SetExpression((ExpressionType)netData.faceState);
                            netData.lastFaceState = netData.faceState;
                        }



                        AvatarManager.AddAvatar(avatar1);

                        if (Sts.zombieMode) avatar1.PlayAnimation(AnimationType.Bed);
                        else avatar1.PlayAnimation(AnimationType.Chair);

                    }
                    else if (avatar2 == null && netData.GamerIndex == 1)
                    {

                        avatar2 = new Avatar(netData.AvatarDescription);
                        avatar2.Position = new Vector3(Sts.ScreenBoundsSafe.Center.X + 1.5f, 0f, 0f);
                        avatar2.Velocity = new Vector3(0f, 0f, 0f);
                        avatar2.Rotation = new Vector3(0f, -MathHelper.PiOver2, 0f);

                        if (netData.faceState != netData.lastFaceState)
                        {

                            avatar2.SetExpression((ExpressionType)netData.faceState);
                            netData.lastFaceState = netData.faceState;
                        }

                        AvatarManager.AddAvatar(avatar2);
                        avatar2.PlayAnimation(AnimationType.Chair);

                        // Only the second avatar marks the pair as found.
                        avatarsFound = true;


                    }
                }
            }
        }


        #endregion

        #region Update and Draw



        /// <summary>
        /// Waits until every gamer has loaded, then each frame checks for a lost session, sends
        /// rumble to pads, shakes and places avatars and applies face changes before updating the
        /// avatars.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (sellTimer < 100) sellTimer += gameTime.ElapsedGameTime.TotalSeconds;

            if (doNothing)
            {

                // readyToGo ends true only if at least one gamer has MasNetData and all that have
                // it are loaded; with two gamers where the second hasn't loaded, the break leaves
                // it false. Gamers with no data are skipped.
                bool readyToGo = false;
                foreach (NetworkGamer gamer in networkSession.AllGamers)
                {
                    MasNetData netData = gamer.Tag as MasNetData;

                    if (netData != null)
                    {

                        if (netData.hasLoaded)
                        {
                            readyToGo = true;
                        }
                        else
                        {
                            readyToGo = false;
                            break;
                        }

                    }

                }

                if (hasDoneFirstRead)
                {
                    if (readyToGo)
                    {
                        doNothing = false;
                        // Returning skips the avatar update for this frame; play starts on the
                        // next one.
                        return;
                    }
                }



            }
            else
            {
                //leave the current game

                if (!Sts.justQuitMatch && !endedSession)
                {
                    // Catches a session that has been disposed or has ended while this screen is
                    // still running.
                    if ((!isHost && networkSession == null) || networkSession.IsDisposed || networkSession.SessionState == NetworkSessionState.Ended)
                    {
                        //this is ESSENTIAL
                        Sts.justQuitMatch = false;

                        quitGame( null, null );
                    }
                }


                // Solo play pauses its updates while the screen isn't active, for example under
                // the sell or pause screen; two-player modes keep running.
                if (!IsActive && networkSession.SessionProperties[(int)SessionProperties.PlayMode] == (int)PlayMode.Solo) return;


                if (avatarsFound)
                {
                    timeSinceAvatarsFound += gameTime.ElapsedGameTime.TotalSeconds;

                }

                Vector3 offset1 = Vector3.Zero;
                Vector3 offset2 = Vector3.Zero;

                if (networkSession.SessionState == NetworkSessionState.Playing)
                {


                    // A solo player feels their own rumble values.
                    if (playMode == PlayMode.Solo)
                    {

                        if (nD1 != null)
                        {

                            Functions.SetRumble(firstPlayerIndex, (float)nD1.rumbleFactorLeft, (float)nD1.rumbleFactorRight);

                            if (!Sts.zombieMode)
                                offset1 = setOffset(nD1.rumbleFactorLeft, nD1.rumbleFactorRight);

                            // Trial mode caps the meters: once both reach within 0.0005 of the
                            // trial maximum a sell screen opens, and after more than one second it
                            // is re-armed when either value drops 0.01 below the maximum. With a
                            // maximum of 0.5 it opens at 0.4995 on both and re-arms at or below
                            // 0.49.
                            if (Guide.IsTrialMode)
                            {
                                //constantly try to track their rumble times
                                if (!hasShownSellScreenLeft && nD1.rumbleFactorLeft >= Sts.MaxTrialMeter - 0.0005f &&
                                    nD1.rumbleFactorRight >= Sts.MaxTrialMeter - 0.0005f)
                                {

                                    ScreenManager.AddScreen(new SellScreen(PlayMode.Solo), firstPlayerIndex);
                                    hasShownSellScreenLeft = true;
                                    hasShownSellScreenRight = true;
                                    sellTimer = 0;

                                }

                                if (sellTimer > 1 && hasShownSellScreenLeft)
                                {
                                    if (nD1.rumbleFactorLeft <= Sts.MaxTrialMeter - 0.01f || nD1.rumbleFactorRight <= Sts.MaxTrialMeter - 0.01f)
                                    {
                                        hasShownSellScreenLeft = false;
                                    }
                                }

                            }


                        }

                        // The star keeps massaging: whenever it falls idle the massage animation
                        // restarts.
                        if (Sts.zombieMode)
                        {
                            if (starAvatar.IsIdling)
                            {
                                starAvatar.PlayAnimation(AnimationType.Massage);
                            }

                            // Recounted every frame because the trial state can change while the
                            // game runs.
                            numStars = Guide.IsTrialMode ? Sts.TrialNumStars : Descriptions.Characters.Count;
                        }

                    }
                    else if (playMode == PlayMode.Local)
                    {

                        // Rumble is crossed over: each pad plays the other player's values, and
                        // each avatar shakes with its partner's values.
                        if (nD1 != null && nD2 != null && !otherScreenHasFocus)
                        {

                            Functions.SetRumble(firstPlayerIndex, (float)nD2.rumbleFactorLeft, (float)nD2.rumbleFactorRight);

                            Functions.SetRumble(secondPlayerIndex, (float)nD1.rumbleFactorLeft, (float)nD1.rumbleFactorRight);

                            offset1 = setOffset(nD2.rumbleFactorLeft, nD2.rumbleFactorRight);
                            offset2 = setOffset(nD1.rumbleFactorLeft, nD1.rumbleFactorRight);


                        }
                    }
                    else
                    {
                        // The host's first local pad plays the values of gamer index 1 and a
                        // non-host's plays those of index 0.
                        if (nD1 != null && nD2 != null && !otherScreenHasFocus)
                        {

                            //set the rumble to the other players

                            if (isHost)
                            {
                                Functions.SetRumble(firstPlayerIndex, (float)nD2.rumbleFactorLeft, (float)nD2.rumbleFactorRight);

                            }
                            else
                            {
                                Functions.SetRumble(firstPlayerIndex, (float)nD1.rumbleFactorLeft, (float)nD1.rumbleFactorRight);

                            }

                            // As in local play, avatar1 shakes with index 1's values and avatar2
                            // with index 0's.
                            offset1 = setOffset(nD2.rumbleFactorLeft, nD2.rumbleFactorRight);
                            offset2 = setOffset(nD1.rumbleFactorLeft, nD1.rumbleFactorRight);
                        }
                    }



                    // Two-player seats: gap is 300 − 40 = 260, so avatar1 sits 260 left of center;
                    // the gap drops to 250 before avatar2 uses it, placing it 250 right of center.
                    Vector3 center = new Vector3(Sts.ScreenBoundsSafe.Center.X, -80, 0f);

                    float gap = seperation - 40f;
                    // Each side uses the opposite sign
                    // so the two avatars turn toward each other.
                    float rot = MathHelper.Pi / 14f;

                    if (avatar1 != null)
                    {
                        if (playMode == PlayMode.Solo)
                        {
                            if (Sts.zombieMode)
                            {
                                // Heights are tested tallest first and the first match wins; a
                                // height of 1.55 takes the second band, and anything at or below
                                // 1.42 takes the last.
                                if (avatar1.avatarDescription.Height > 1.6f)
                                {
                                    avatar1.Position = new Vector3(Sts.ScreenBoundsSafe.Center.X + 100, -250f, 70f) + offset1;
                                }
                                else if (avatar1.avatarDescription.Height > 1.5f)
                                {
                                    avatar1.Position = new Vector3(Sts.ScreenBoundsSafe.Center.X + 65.70763f, -248.6347f, 70f) + offset1;
                                }
                                else if (avatar1.avatarDescription.Height > 1.48f)
                                {
                                    avatar1.Position = new Vector3(Sts.ScreenBoundsSafe.Center.X + 71.68726f, -243.9242f, 70f) + offset1;
                                }
                                else if (avatar1.avatarDescription.Height > 1.42f)
                                {
                                    avatar1.Position = new Vector3(Sts.ScreenBoundsSafe.Center.X + 60.59568f, -245.8182f, 70f) + offset1;
                                }
                                else
                                {
                                    avatar1.Position = new Vector3(Sts.ScreenBoundsSafe.Center.X + 30.0416f, -250.16f, 70f) + offset1;
                                }

                                avatar1.Rotation = new Vector3(0f, -MathHelper.PiOver2, 0f);

                                // Star levels other than 0 and 1 keep the star's current position.
                                if (starLevel == 0)
                                {
                                    starAvatar.Position.X = 514.3146f;
                                    starAvatar.Position.Y = -95.11241f;
                                    starAvatar.Position.Z = -27.974915f;
                                }
                                else if (starLevel == 1)
                                {
                                    starAvatar.Position.X = 501.0011f;
                                    starAvatar.Position.Y = -117.34883f;
                                    starAvatar.Position.Z = 1.783204f;
                                }
                            }
                            else
                            {
                                avatar1.Position = center + offset1;
                                avatar1.Rotation = new Vector3(-MathHelper.Pi / 16f, 0, 0);
                            }
                        }
                        else
                        {
                            avatar1.Position = center - Vector3.UnitX * gap + offset1;
                            avatar1.Rotation = new Vector3(-MathHelper.Pi / 16f, rot, 0);
                        }
                    }
                    // gap is reduced inside this block, so it must come after avatar1 has been
                    // placed.
                    if (avatar2 != null)
                    {
                        gap -= 10;
                        avatar2.Position = center + Vector3.UnitX * gap + offset2;
                        avatar2.Rotation = new Vector3(-MathHelper.Pi / 16f, -rot, 0);
                    }



                    //check if any gamers have a new face state
                    foreach (NetworkGamer gamer in networkSession.AllGamers)
                    {

                        MasNetData netData = gamer.Tag as MasNetData;

                        if (netData != null)
                        {
                            // lastFaceState is only updated when a change is applied, so each new
                            // face is set once; data with an index other than 0 or 1 is ignored.
                            if (netData.faceState != netData.lastFaceState)
                            {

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



                }



                // Runs every frame after loading, even when the session isn't in the Playing
                // state.
                AvatarManager.Update(gameTime);

            }


        }

        /// <summary>
        /// Random jitter scaled by 10 times the average rumble; left 0.4 and right 0.6 give a scale
        /// of 5, and zero rumble gives no shake.
        /// </summary>
        private Vector3 setOffset(double left, double right)
        {

            // The shake scales with the average rumble.
            return Tools.GetRandomVector3() * 10.0f * (float)(left + right) / 2.0f;

        }

        /// <summary>
        /// During play, for each local gamer, opens the pause menu on a pause press or a lost pad,
        /// toggles the HUD on Back and adds the right stick to controlPosition.
        /// </summary>
        public override void HandleInput(InputState input)
        {


            base.HandleInput(input);

            if (networkSession != null)
            {

                if (networkSession.SessionState == NetworkSessionState.Playing)
                {
                    foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
                    {

                        GamePadState gamePadState = input.CurrentGamePadStates[(int)gamer.SignedInGamer.PlayerIndex];
                        // A pad counts as disconnected when it isn't connected now but
                        // GamePadWasConnected says it was.
                        bool gamePadDisconnected = !gamePadState.IsConnected && input.GamePadWasConnected[(int)gamer.SignedInGamer.PlayerIndex];



                        if (input.IsPauseGame(gamer.SignedInGamer.PlayerIndex) || gamePadDisconnected)
                        {
                            ScreenManager.AddScreen(new PauseMenuScreen(networkSession), gamer.SignedInGamer.PlayerIndex);
                            // The break stops another local gamer from adding a second pause
                            // screen in the same frame.
                            break;
                        }

                        if (input.IsNewButtonPress(Buttons.Back, gamer.SignedInGamer.PlayerIndex, out input.JunkPI))
                        {

                            showHud = !showHud;

                        }

                        // The stick reads from the first player's pad. Y
                        // is flipped so that up on the stick means up on the screen.
                        Vector2 rightStickValue = input.CurrentGamePadStates[(int)firstPlayerIndex].ThumbSticks.Right;
                        rightStickValue.Y = rightStickValue.Y * -1.0f;

                        controlPosition += rightStickValue;

                    }




                }

            }
        }


        /// <summary>
        /// Layers, back to front: background, the first zombie avatar pass, the lower scenery, the
        /// avatars, the chair arms and HUD, then a black fade.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {

            ScreenManager.GraphicsDevice.Clear(Color.Black);

            spriteBatch.Begin();
            spriteBatch.Draw(Assets.tx_space, Vector2.Zero, Color.White);
            spriteBatch.End();

            if (Sts.zombieMode)
            {
                AvatarManager.Draw(gameTime, 0);
            }

            spriteBatch.Begin();
            drawScenery(false);
            spriteBatch.End();
            if (Sts.zombieMode && avatar1 != null)
            {
                AvatarManager.Draw(gameTime, 1);
            }
            else
            {
                AvatarManager.Draw(gameTime);
            }

            spriteBatch.Begin();
            drawScenery(true);
            if (showHud)
            {
                drawHUD();
            }

            spriteBatch.End();

            spriteBatch.Begin();
            Color color = Color.Black;
            // Alpha is 255 minus TransitionAlpha, so the overlay is clear when the screen is fully
            // on and darker as it transitions.
            color.A = (byte)(255 - TransitionAlpha);
            spriteBatch.Draw(Assets.tx_blank, Sts.ScreenBounds, color);
            spriteBatch.End();


            base.Draw(gameTime);
        }

        /// <summary>
        /// top picks the chair-arm texture for the pass drawn over the avatars; false draws the
        /// seat or bed beneath them. Chairs use a top-center origin at 1.5 scale.
        /// </summary>
        void drawScenery(bool top)
        {

            Texture2D chairTexture = top ? Assets.tx_chair_arms : Assets.tx_chair;
            Vector2 pos = new Vector2(Sts.ScreenBounds.Center.X, 200);
            Vector2 originalPos = pos;

            if (playMode == PlayMode.Solo)
            {

                if (Sts.zombieMode)
                {
                    pos = new Vector2(541.5021f, 380.1338f);
                    pos = new Vector2(601.9967f, 423.4464f);

                    // The bed has no overlay, so it is drawn only in the lower pass, at half
                    // scale.
                    if (!top)
                        spriteBatch.Draw(Assets.tx_bed, pos, null, Color.White, 0, new Vector2(Assets.tx_bed.Width, 0) * 0.5f, 0.5f, SpriteEffects.None, 0f);

                }
                else
                {
                    pos.X += 15;
                    spriteBatch.Draw(chairTexture, pos, null, Color.White, 0, new Vector2(Assets.tx_chair.Width, 0) * 0.5f, 1.5f, SpriteEffects.None, 0f);
                }

            }
            else
            {


                // Seats sit at center − 285 and center + 300; for a center of 640 that is 355 and
                // 940.
                pos.X -= seperation;
                pos.X += 15;
                spriteBatch.Draw(chairTexture, pos, null, Color.White, 0, new Vector2(Assets.tx_chair.Width, 0) * 0.5f, 1.5f, SpriteEffects.None, 0f);

                pos = originalPos;
                pos.X += seperation;
                spriteBatch.Draw(chairTexture, pos, null, Color.White, 0, new Vector2(Assets.tx_chair.Width, 0) * 0.5f, 1.5f, SpriteEffects.None, 0f);


            }


        }


        /// <summary>
        /// Draws the rumble meters, the button legend and a top banner; solo shows one set for nD1,
        /// two-player shows nD2 on the left and nD1 on the right.
        /// </summary>
        void drawHUD()
        {

            Vector2 pos = new Vector2(Sts.ScreenBounds.Center.X - 100, 140);

            if (Sts.zombieMode)
            {
                pos.Y -= 40;
            }

            // The X set at declaration is replaced here, so only its Y, raised 40 in zombie mode,
            // carries through.
            pos.X = Sts.ScreenBounds.Center.X - 180;

            if (playMode == PlayMode.Solo)
            {

                Vector2 pp = pos;

                if (Sts.zombieMode)
                {
                    pp += new Vector2(-275.5976f, 136.5211f);
                }

                if (nD1 != null)
                {
                    drawBars(pp, (float)nD1.rumbleFactorLeft, (float)nD1.rumbleFactorRight);
                }

                Vector2 origin = new Vector2(Assets.tx_backButton.Width, Assets.tx_backButton.Height) * 0.5f;
                // Legend image sits in the safe area's bottom-right corner; its two text lines are
                // centered on it, the first lifted 30 and the second 25 below that.
                Vector2 pos2 = new Vector2(Sts.ScreenBoundsSafe.Right - Assets.tx_faceButtons.Width, Sts.ScreenBoundsSafe.Bottom - Assets.tx_faceButtons.Height);

                spriteBatch.Draw(Assets.tx_faceButtons, pos2, Color.White);

                pos2.X += Assets.tx_faceButtons.Width * 0.5f;
                pos2.Y += Assets.tx_faceButtons.Height * 0.5f;
                pos2.Y -= 30;

                Tools.drawOutlineText(Assets.font_small, spriteBatch, Resources.Make, pos2 - Vector2.UnitX * Assets.font_small.MeasureString(Resources.Make).X * 0.5f,
                    2, 8, Color.Black, Color.LightGray, 1);
                pos2.Y += 25;
                Tools.drawOutlineText(Assets.font_small, spriteBatch, Resources.Faces, pos2 - Vector2.UnitX * Assets.font_small.MeasureString(Resources.Faces).X * 0.5f,
                    2, 8, Color.Black, Color.LightGray, 1);


                if (Guide.IsTrialMode)
                {

                    origin = Assets.font_small.MeasureString(Resources.UnlockInGame) * 0.5f;
                    Tools.drawOutlineText(Assets.font_small, spriteBatch, Resources.UnlockInGame, new Vector2(Sts.ScreenBounds.Center.X, Sts.ScreenBoundsSafe.Top + 20 + origin.Y) - origin,
                        2, 12, Color.Black, Color.White, 1);

                }

            }
            else
            {

                pos.X -= seperation;
                if (nD2 != null)
                {
                    drawBars(pos, (float)nD2.rumbleFactorLeft, (float)nD2.rumbleFactorRight);
                }

                // Moves from center − 300 to center + 285, a step of 300 × 2 − 15 = 585.
                pos.X += seperation * 2.0f - 15;
                if (nD1 != null)
                {
                    drawBars(pos, (float)nD1.rumbleFactorLeft, (float)nD1.rumbleFactorRight);
                }



                // In two-player modes the legend is centered horizontally at the bottom of the
                // safe area.
                Vector2 pos2 = new Vector2(Sts.ScreenBoundsSafe.Center.X - Assets.tx_faceButtons.Width / 2, Sts.ScreenBoundsSafe.Bottom - Assets.tx_faceButtons.Height);

                spriteBatch.Draw(Assets.tx_faceButtons, pos2, Color.White);

                pos2.X += Assets.tx_faceButtons.Width * 0.5f;
                pos2.Y += Assets.tx_faceButtons.Height * 0.5f;
                pos2.Y -= 30;

                Tools.drawOutlineText(Assets.font_small, spriteBatch, Resources.Make, pos2 - Vector2.UnitX * Assets.font_small.MeasureString(Resources.Make).X * 0.5f,
                    2, 8, Color.Black, Color.LightGray, 1);
                pos2.Y += 25;
                Tools.drawOutlineText(Assets.font_small, spriteBatch, Resources.Faces, pos2 - Vector2.UnitX * Assets.font_small.MeasureString(Resources.Faces).X * 0.5f,
                    2, 8, Color.Black, Color.LightGray, 1);



                Vector2 origin = new Vector2(Assets.tx_backButton.Width, Assets.tx_backButton.Height) * 0.5f;
                // origin is recomputed from the banner text, centering it horizontally 20 below
                // the safe area's top.
                origin = Assets.font_small.MeasureString(Resources.ControlPartner) * 0.5f;
                Tools.drawOutlineText(Assets.font_small, spriteBatch, Resources.ControlPartner, new Vector2(Sts.ScreenBounds.Center.X, Sts.ScreenBoundsSafe.Top + 20 + origin.Y) - origin,
                    2, 12, Color.Black, Color.White, 1);

            }



        }

        /// <summary>
        /// Draws a left and a right meter; the point passed in is the top-left corner of the left
        /// meter, and the right meter is 260 to its right, or 730 in zombie mode.
        /// </summary>
        void drawBars(Vector2 bottomLeft, float value1, float value2)
        {

            // Each value is remapped from 0..1 onto 0.22..1 before it sets the fill.
            value1 = Tools.Map(value1, 0, 1, 0.22f, 1);
            value2 = Tools.Map(value2, 0, 1, 0.22f, 1);



            Rectangle r = new Rectangle((int)bottomLeft.X, (int)bottomLeft.Y,
                Assets.tx_meter_l_empty.Width, Assets.tx_meter_l_empty.Height);

            spriteBatch.Draw(Assets.tx_meter_l_empty, r, Color.White);

            // The full texture is cropped from y = H × (1 − v) down to its bottom and drawn at
            // that same offset, so it fills upward; with H = 200 and v = 0.5, y is 100 and the
            // lower 100 rows are drawn.
            Rectangle r2 = new Rectangle(0, (int)(r.Height * (1.0f - value1)), r.Width, r.Height);
            r2.Height -= r2.Y;
            r.Y += r2.Y;
            spriteBatch.Draw(Assets.tx_meter_l_full, new Rectangle(r.X, r.Y, r.Width, r2.Height), r2, Color.White);


            //draw the other side
            r.X = (int)bottomLeft.X + ((Sts.zombieMode) ? 730 : (260));
            // Y is reset because the left meter's crop moved it down.
            r.Y = (int)bottomLeft.Y;

            spriteBatch.Draw(Assets.tx_meter_r_empty, r, Color.White);

            r2 = new Rectangle(0, (int)(r.Height * (1.0f - value2)), r.Width, r.Height);
            r2.Height -= r2.Y;
            r.Y += r2.Y;
            spriteBatch.Draw(Assets.tx_meter_r_full, new Rectangle(r.X, r.Y, r.Width, r2.Height), r2, Color.White);

        }

        string getLabel(float left, float right)
        {

            // For left 0.5 and right 0.3 the average is 0.4, which lies between 2/6 and 3/6 and
            // gets the third label.
            float value = (left + right) * 0.5f;

            // The average of both rumbles is split into six equal bands of 1/6 each.
            if (value < 1f / 6f)
            {
                return "Zero";
            }
            else if (value < 1f / 6f * 2.0f)
            {
                return "Beiber Mode";
            }
            else if (value < 1f / 6f * 3.0f)
            {
                return "Weak Sister Mode";
            }
            else if (value < 1f / 6f * 4.0f)
            {
                return "Meh Mode";
            }
            else if (value < 1f / 6f * 5.0f)
            {
                return "Double Rainbow Mode";
            }
            else return "CalleVo Mode";

        }


        /// <summary>
        /// Looks up the star for starLevel, puts it in slot 0 of the avatar list, places it, starts
        /// its massage and sets a special face for one character.
        /// </summary>
        void selectNewStar()
        {

            //find the super star values associated with the character you chose/is unlocked

            byte[] starDescription;
            Descriptions.GetSuperStar(starLevel, out starDescription, out starMessage);

            Avatar avatar;
            // An empty list takes the star normally; otherwise it is added with the false flag and
            // written over slot 0, so starAvatar reads the new star.
            if (AvatarManager.avatars.Count == 0)
            {
                avatar = new Avatar(starDescription);
                AvatarManager.AddAvatar(avatar);
            }
            else
            {
                avatar = new Avatar(starDescription);
                AvatarManager.AddAvatar(avatar, false);
                AvatarManager.avatars[0] = avatar;
            }



            // The same fixed spots that Update reapplies every frame in zombie solo play.
            if (starLevel == 0)
            {
                starAvatar.Position.X = 514.3146f;
                starAvatar.Position.Y = -95.11241f;
                starAvatar.Position.Z = -27.974915f;
            }
            else if (starLevel == 1)
            {
                starAvatar.Position.X = 501.0011f;
                starAvatar.Position.Y = -117.34883f;
                starAvatar.Position.Z = 1.783204f;
            }

            starAvatar.PlayAnimation(AnimationType.Massage);

            // The special expression depends on the character's file name, not on the star level.
            if (Descriptions.Characters[starLevel].FileName == "xzibit")
            {
                starAvatar.SetExpression(ExpressionType.Xzibit);
            }


        }



        #endregion

    }
}
