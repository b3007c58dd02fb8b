/*
 * Holds one signed-in gamer's per-player state: avatar description, controller index, a face-state
 * code and two rumble factors. Initialize must run first because it sets PlayerIndex. HandleInput
 * uses that index to read the controller's thumbstick Y values and new A/B/X/Y presses. Update
 * then integrates the stored stick values over elapsed time into the two rumble factors, clamped
 * between zero and a cap that is lower in trial mode.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;


namespace Avatar_Showdown
{
    class MasNetData
    {
        public short GamerIndex;       
        public PlayerIndex PlayerIndex;
        public byte[] AvatarDescription;
        public bool hasInitialized;
        public bool hasLoaded;
        public bool hasWrittenDescription;
        public byte faceState;
        public double rumbleFactorLeft;
        public double rumbleFactorRight;
        public byte lastFaceState;
        /// <summary>
        /// Stick values stored by HandleInput and consumed by the next Update.
        /// </summary>
        float leftStick;
        float rightStick;

        public void Initialize(SignedInGamer gamer)
        {
            Initialize(gamer, 0);
        }

        public void Initialize(SignedInGamer gamer, int cpLevel)
        {
            this.AvatarDescription = gamer.Avatar.Description;
            this.PlayerIndex = gamer.PlayerIndex;
            this.hasLoaded = false;

            // Both face states start at 100, outside the 0–3 range that HandleInput assigns.
            lastFaceState = 100;
            this.faceState = 100;
            this.hasInitialized = true;
        }    

        public void Update(GameTime gameTime)
        {
            float time = (float)gameTime.ElapsedGameTime.TotalSeconds;
            // In trial mode the rumble factors cannot rise above Sts.MaxTrialMeter; otherwise the
            // cap is 1.
            float maxRumbleFactor = Guide.IsTrialMode ? Sts.MaxTrialMeter : 1f;            

            ////decay or boost
            float leftFactor = leftStick > 0 ? (1.1f - (float)rumbleFactorLeft) : 1;
            // With the stick pushed up, growth is scaled by 1.1 minus the current factor, so it
            // slows as the factor rises (factor 0.6 gives 0.5). A zero or downward stick uses 1,
            // so decrease runs at full rate.
            float rightFactor = rightStick > 0 ? (1.1f - (float)rumbleFactorRight) : 1;

            // Example: stick 1, factor 0.1, a 1/60 s frame: 1 / 2 × 1.0 × 1/60 adds about 0.0083,
            // and the clamp then bounds the sum.
            rumbleFactorLeft = MathHelper.Clamp((float)rumbleFactorLeft + leftStick / 2f * leftFactor * time, 0f, maxRumbleFactor);
            rumbleFactorRight = MathHelper.Clamp((float)rumbleFactorRight + rightStick / 2f * rightFactor * time, 0f, maxRumbleFactor);
        }

      
        public void HandleInput(InputState input)
        {
            // The enum value cast to int indexes this controller's entry in the per-controller
            // state array.
            leftStick = input.CurrentGamePadStates[(int)PlayerIndex].ThumbSticks.Left.Y;
            rightStick = input.CurrentGamePadStates[(int)PlayerIndex].ThumbSticks.Right.Y;           

            PlayerIndex playerIndex;

            // In this else-if chain only the first of A, B, X or Y newly pressed in a frame sets
            // the face. With no press, faceState keeps its previous value.
            if (input.IsNewButtonPress(Buttons.A, PlayerIndex, out playerIndex))
            {
                faceState = 0;                
            }
            else if (input.IsNewButtonPress(Buttons.B, PlayerIndex, out playerIndex))
            {
                faceState = 1;
            }
            else if (input.IsNewButtonPress(Buttons.X, PlayerIndex, out playerIndex))
            {
                faceState = 2;
            }
            else if (input.IsNewButtonPress(Buttons.Y, PlayerIndex, out playerIndex))
            {
                faceState = 3;
            }
        }


    }
}
