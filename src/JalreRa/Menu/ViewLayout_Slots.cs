/*
 * Runs a slot machine view with three columns and four rows; the second row from the bottom is the
 * payline. Play is allowed only when the drag bar is full and nothing is spinning. It fixes the
 * outcome up front in PrepareResult, then Update scrolls each column downward using that column's
 * own speed and acceleration. Each time a column moves one slot pitch, SwapColumn moves the bottom
 * item to the top. After rollTime plus the column's stop delay, the next recycled item takes the
 * prepared symbol and is flagged, and the column halts when that item reaches the payline. The
 * spin ends when the rightmost column halts; if all three payline symbols match, the win sound
 * plays and stopGame fires with that symbol.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MiroLor.JalreRa.Menu
{
    public class ViewLayout_Slots : View_Layout<ViewLayout_Slots>
    {
        /// <summary>
        /// winProbability here is a relative weight, not a probability. With the twelve types built
        /// in OnBind the weights total 93, so with the default winProbability of 0.3 a type with
        /// weight 1 wins on about 0.3 × 1/93 ≈ 0.32% of spins.
        /// </summary>
        public class SlotType
        {
            public string spriteName;
            public Vector2 spriteBaseSize;
            public double winProbability;

            public SlotType(double winProbability, string spriteName, Vector2 spriteBaseSize = new Vector2())
            {
                this.winProbability = winProbability;
                this.spriteName = spriteName;
                // A zero size, which is the default argument, is replaced by 128 by 128.
                if (spriteBaseSize == Vector2.zero)
                {
                    this.spriteBaseSize = new Vector2(128, 128);
                }
                else
                {
                    this.spriteBaseSize = spriteBaseSize;
                }
            }

            /// <summary>
            /// Equals compares references, while == compares spriteName. List.Remove and IndexOf
            /// use Equals, so they only match the very same instance.
            /// </summary>
            public override bool Equals(System.Object obj)
            {
                return (System.Object)this == obj;
            }

            public override int GetHashCode()
            {
                return spriteName.GetHashCode();
            }

            public static bool operator ==(SlotType a, SlotType b)
            {
                // Returns false if either side is null, even when both are null.
                if ((System.Object)a == null || (System.Object)b == null)
                    return false;
                return a.spriteName == b.spriteName;
            }

            public static bool operator !=(SlotType a, SlotType b)
            {
                return !(a == b);
            }
        }

        /// <summary>
        /// Pairs a reel GameObject and its sprite with the symbol it shows. needsStop marks the
        /// item carrying the prepared result; that item halts its column when it reaches the
        /// payline.
        /// </summary>
        class SlotItem
        {
            public GameObject gameObject;
            public SlotType slotType;
            public UISprite sprite;

            private bool needsStop = false;

            public SlotItem(GameObject gameObject, SlotType slotType)
            {
                this.gameObject = gameObject;
                this.slotType = slotType;
                this.sprite = gameObject.GetComponent<UISprite>();
            }

            public void SetSlotType(SlotType slotType)
            {
                this.slotType = slotType;
                this.sprite.spriteName = slotType.spriteName;
                // MakePixelPerfect resizes the sprite to the native size of the new image.
                sprite.MakePixelPerfect();
            }

            public bool NeedsStop()
            {
                return needsStop;
            }

            public void StopOnThisSlot()
            {
                needsStop = true;
            }

            public void Reset()
            {
                needsStop = false;
            }
        }

        public int costToPlay = 200;

        System.Random rnd = new System.Random();

        private List<SlotType> slots;
        /// <summary>
        /// These are static because the array field initializers below need the sizes, and a field
        /// initializer cannot read instance fields.
        /// </summary>
        private static int slotsX = 3;
        private static int slotsY = 4;
        private static int centerY = 1;
        private static int centerX = 1;
        /// <summary>
        /// Indexed as [row, column]. Row 0 is the lowest on screen and row 3 the highest; row 1 is
        /// the payline.
        /// </summary>
        SlotItem[,] slotItems = new SlotItem[slotsY, slotsX];

        public GameObject panelBoostButtons;

        public UIProgressBar buttonDragPlay;

        //Animation
        float elapsed = 0;

        public Vector2 slotBaseSize = new Vector2(128, 128);
        public Vector2 slotsCenter = new Vector2(0, 0);
        public Vector2 centerSlotsScale = new Vector2(1.2f, 1.2f);
        public Vector2 margins = new Vector2(64, 32);

        public float maxSpeed = 5000;
        public Vector2 acceleration = new Vector2(0, -1000);

        public float rollTime = 5;
        public float timeToStartSlowdown = 2;

        public Vector2 deceleration = new Vector2(0, 300);
        public float minSpeedWhenSlowingDown = 1000;

        /// <summary>
        /// The chance that a spin is a prepared win, tested in GetRollWinSlotTypeIndex.
        /// </summary>
        public double winProbability = 0.3;

        public int coinsPrize = 400;
        public int coinsPackPrize = 2000;

        public int starPrize = 1;

        /// <summary>
        /// The symbol each column must land on for the current spin. PrepareResult fills it before
        /// the animation starts.
        /// </summary>
        private SlotType[] preparedRollResult = new SlotType[slotsX];

        /// <summary>
        /// A column starts spinning once elapsed exceeds its index times its start delay. It begins
        /// landing after rollTime plus its stop delay.
        /// </summary>
        public float[] delayToStartPerColumn = new float[slotsX];
        public float[] delayToStopPerColumn = new float[slotsX];

        /// <summary>
        /// Per-column animation state. All items in a column share one offset, speed and
        /// acceleration.
        /// </summary>
        Vector2[] slotsAnimOffset = new Vector2[slotsX];
        Vector2[] slotsAnimAccel = new Vector2[slotsX];
        Vector2[] slotsAnimSpeed = new Vector2[slotsX];

        public AudioClip soundColumnStop;
        public AudioClip soundWin;

        bool areSlotsAnimating = false;

        public Signal<SlotType> startGame = new Signal<SlotType>();
        public Signal<SlotType> stopGame = new Signal<SlotType>();

        public override void OnBind()
        {
            base.OnBind();

            // Nine types have weight 10 and three have weight 1.
            slots = new List<SlotType>()
            {
                new SlotType(10, "SFBZUI_Boost_DefenseDown"),
                new SlotType(10, "SFBZUI_Boost_DefenseUp"),
                new SlotType(10, "SFBZUI_Boost_GrowthDown"),
                new SlotType(10, "SFBZUI_Boost_GrowthUp"),
                new SlotType(10, "SFBZUI_Boost_PowerDown"),
                new SlotType(10, "SFBZUI_Boost_PowerUp"),
                new SlotType(10, "SFBZUI_Boost_SpeedDown"),
                new SlotType(10, "SFBZUI_Boost_SpeedUp"),
                new SlotType(10, "SFBZUI_Icon_Gem_Magenta"),
                new SlotType(1, "SFBZUI_Icon_Coin_Gold"),
                new SlotType(1, "SFBZUI_Icon_Cash_Green"),
                new SlotType(1, "SFBZUI_Icon_Star_Gold")
            };

            var slotPrefab = Resources.Load<GameObject>("Prefabs/UI/SFBZUI_ItemSlot");

            var listSlots = ShadowTools.GetChildByName(this.gameObject, "List_Slots");
            ShadowTools.DestroyAllChildren(listSlots);
            if (listSlots && slotPrefab)
            {
                for (int y = 0; y < slotsY; ++y)
                {
                    for (int x = 0; x < slotsX; ++x)
                    {
                        var plottedPrefab = NGUITools.AddChild(listSlots, slotPrefab);
                        // The symbols shown before the first spin are chosen uniformly, ignoring
                        // the weights.
                        var slot = new SlotItem(plottedPrefab, slots[rnd.Next(0, slots.Count)]);
                        var slotSprite = slot.sprite;
                        slotSprite.spriteName = slot.slotType.spriteName;
                        slotSprite.MakePixelPerfect();
                        plottedPrefab.transform.localPosition = GetSlotPos(x, y, slotsAnimOffset[x]);
                        plottedPrefab.transform.localScale = GetSlotScale(x, y, slot);                        
                        slotItems[y, x] = slot;
                    }
                }
            }

            ResetSlots();
        }

        void ResetSlotsAnim(int x, Vector2 acc, Vector2 speed)
        {
            slotsAnimOffset[x] = new Vector2(0, 0);
            slotsAnimSpeed[x] = speed;
            slotsAnimAccel[x] = acc;
        }

        void ResetSlots()
        {
            for (int y = 0; y < slotsY; ++y)
            {
                for (int x = 0; x < slotsX; ++x)
                {
                    slotItems[y, x].Reset();
                }
            }
            for (int x = 0; x < slotsX; ++x)
            {
                // With the defaults, a spin starts at +300 upward against an acceleration of
                // -1000. Each column rises briefly, reverses after 0.3 s, and then falls.
                ResetSlotsAnim(x, acceleration, new Vector2(0, 300));
            }
        }

        bool IsSlotColumnStopping(int x)
        {
            for (int y = 0; y < slotsY; ++y)
            {
                // True once any item in the column carries the landing flag, which means its
                // result has been placed.
                if (slotItems[y, x].NeedsStop())
                {
                    return true;
                }
            }
            return false;
        }

        void SwapColumn(int x)
        {
            // The bottom item leaves the view and is reused as the new top row.
            var removed = slotItems[0, x];
            // Once the stop time has passed, only the first recycled item gets the prepared symbol
            // and the flag; later recycled items keep their old symbols. Before that time, each
            // recycled item gets a uniformly random symbol.
            if (elapsed > rollTime + delayToStopPerColumn[x])
            {
                if (!IsSlotColumnStopping(x))
                {
                    removed.SetSlotType(preparedRollResult[x]);
                    removed.StopOnThisSlot();
                }
            }
            else
            {
                removed.SetSlotType((slots[rnd.Next(slots.Count)]));
            }
            // Moves every row down by one. The flagged item enters at row 3 and reaches payline
            // row 1 after two more swaps.
            for (int y = 0; y < slotsY - 1; ++y)
            {
                slotItems[y, x] = slotItems[y + 1, x];
            }
            slotItems[slotsY - 1, x] = removed;

            if (slotItems[centerY, x].NeedsStop())
            {
                // Setting speed and acceleration to zero freezes the column. Update's acceleration
                // branch then adds nothing, so the column stays put.
                ResetSlotsAnim(x, Vector2.zero, Vector2.zero);

                NGUITools.PlaySound(soundColumnStop);

                // The spin ends, and the win is checked, only when the rightmost column lands.
                if (x == slotsX - 1)
                {
                    areSlotsAnimating = false;

                    if (CheckWon())
                    {
                        NGUITools.PlaySound(soundWin);
                        stopGame.Dispatch(slotItems[centerY, centerX].slotType);
                    }
                }
            }
        }

        /// <summary>
        /// Returns a weighted index with chance winProbability, otherwise -1. Example: with weight
        /// total 93 and roll 0.95, roll*93 = 88.35 falls past 80 into the gem band (80 to 90).
        /// </summary>
        private int GetRollWinSlotTypeIndex()
        {
            if (rnd.NextDouble() <= winProbability)
            {
                var roll = rnd.NextDouble();
                double weightSum = 0;
                foreach (var slot in slots)
                {
                    weightSum += slot.winProbability;
                }
                // Because a roll in [0,1) is scaled by the weight total, the second loop always
                // returns while all weights are positive.
                roll *= weightSum;
                weightSum = 0;
                foreach (var slot in slots)
                {
                    weightSum += slot.winProbability;
                    if (roll < weightSum)
                    {
                        // IndexOf uses reference Equals, so it returns the position of this exact
                        // entry.
                        return slots.IndexOf(slot);
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// A win puts the same symbol in every column. Otherwise each column leaves out the
        /// previous column's symbol, and half the time column 1 copies column 0. Losing results
        /// therefore look like A A B, A B C or A B A, and never have three matching symbols.
        /// </summary>
        private void PrepareResult()
        {
            var index = GetRollWinSlotTypeIndex();

            if (index >= 0)
            {
                for (int col = 0; col < slotsX; ++col)
                {
                    preparedRollResult[col] = slots[index];
                }
            }
            else
            {
                List<SlotType> availableSlots = new List<SlotType>();
                for (int col = 0; col < slotsX; ++col)
                {
                    // The list is rebuilt from the full set for each column, so only the symbol of
                    // the column just before is excluded.
                    availableSlots = new List<SlotType>(slots);

                    if (col > 0)
                    {
                        availableSlots.Remove(preparedRollResult[col - 1]);
                    }

                    var rndCenterSlot = rnd.Next(availableSlots.Count);

                    preparedRollResult[col] = availableSlots[rndCenterSlot];

                    // Advancing col here skips column 1's own draw. Column 2 then excludes the
                    // copied symbol, so it differs from both columns before it.
                    if (col == 0 && rnd.NextDouble() >= 0.5)
                    {
                        col++;
                        preparedRollResult[col] = preparedRollResult[col - 1];
                    }
                }
            }
        }

        public bool Play()
        {
            // Spins only when the drag bar is exactly at 1 and no spin is running. Setting the bar
            // back to 0 means the player must drag it again before the next spin.
            if (buttonDragPlay && buttonDragPlay.value == 1f && !areSlotsAnimating)
            {
                // The result is decided before any motion; the animation only controls when it is
                // revealed.
                this.PrepareResult();
                this.ResetSlots();

                elapsed = 0;
                areSlotsAnimating = true;

                buttonDragPlay.value = 0;

                return true;
            }
            return false;
        }

        private bool CheckWon()
        {
            for (int x = 0; x < slotsX - 1; ++x)
            {
                // Compares neighbouring payline symbols with the name-based ==, so three equal
                // sprite names count as a win.
                if (slotItems[centerY, x].slotType != slotItems[centerY, x + 1].slotType)
                {
                    return false;
                }
            }
            return true;
        }       
        
        public void Update()
        {
            if (areSlotsAnimating)
            {
                var dt = Time.deltaTime;
                elapsed += dt;
                for (int x = 0; x < slotsX; ++x)
                {
                    // Column x waits x times its own start delay, so column 0 starts at once.
                    if (elapsed > x * delayToStartPerColumn[x])
                    {
                        // Slowing begins timeToStartSlowdown seconds after the column starts. The
                        // non-zero acceleration test keeps a landed column out of this branch.
                        if (elapsed - timeToStartSlowdown > x * delayToStartPerColumn[x] && slotsAnimAccel[x] != Vector2.zero)
                        {
                            // With the defaults, deceleration points up (+y) while the reel runs
                            // down, so this reduces the downward speed.
                            slotsAnimSpeed[x] += deceleration * dt;

                            slotsAnimSpeed[x].x = ShadowTools.GetLimitedValueIfLess(slotsAnimSpeed[x].x, minSpeedWhenSlowingDown);
                            slotsAnimSpeed[x].y = ShadowTools.GetLimitedValueIfLess(slotsAnimSpeed[x].y, minSpeedWhenSlowingDown);
                        }
                        else
                        {
                            slotsAnimSpeed[x] += slotsAnimAccel[x] * dt;

                            slotsAnimSpeed[x].x = ShadowTools.GetLimitedValueIfGreater(slotsAnimSpeed[x].x, maxSpeed);
                            slotsAnimSpeed[x].y = ShadowTools.GetLimitedValueIfGreater(slotsAnimSpeed[x].y, maxSpeed);
                        }

                        // At -3000 per second with a 1/60 s frame, the offset moves 50 per frame,
                        // so a column passes one 160 pitch about every four frames.
                        slotsAnimOffset[x] += slotsAnimSpeed[x] * dt;

                        // Passing one pitch resets the offset to 0 and moves the items one row
                        // instead, so any overshoot beyond the pitch is dropped.
                        if (Mathf.Abs(slotsAnimOffset[x].y) > slotBaseSize.y + margins.y)
                        {
                            slotsAnimOffset[x] = new Vector2(0, 0);

                            var wasStopping = IsSlotColumnStopping(x);
                            SwapColumn(x);

                            // When this column has just received its landing item, every column to
                            // its right loses a third of its speed.
                            if (IsSlotColumnStopping(x) && !wasStopping)
                            {
                                for (int col = x + 1; col < slotsX; ++col)
                                {
                                    slotsAnimSpeed[col] = slotsAnimSpeed[col] * 0.66f;
                                }
                            }
                        }
                    }
                }

                // Every item is repositioned and rescaled each frame from its row and its column's
                // offset.
                for (int y = 0; y < slotsY; ++y)
                {
                    for (int x = 0; x < slotsX; ++x)
                    {
                        var slot = slotItems[y, x];
                        slot.gameObject.transform.localPosition = GetSlotPos(x, y, slotsAnimOffset[x]);
                        slot.gameObject.transform.localScale = GetSlotScale(x, y, slot);
                    }
                }
            }
        }

        public override void ShowPanelMain()
        {
            base.ShowPanelMain();
        }

        public override void HidePanelMain()
        {
            base.HidePanelMain();
        }

        /// <summary>
        /// Scale shrinks with distance from the payline: centerSlotsScale on it, 1 at the full
        /// pitch of 160 or more.
        /// </summary>
        private Vector2 GetSlotScale(int gridX, int gridY, SlotItem slotItem)
        {
            // Distance is measured from the item's animated position to the resting payline
            // position in the same column. With the defaults, an item offset by -80 from the
            // payline has dist 80 and scale 1.2 + (1 - 1.2) × 0.5 = 1.1.
            var posCenter = GetSlotPos(gridX, centerY, new Vector2());
            var slotPos = GetSlotPos(gridX, gridY, slotsAnimOffset[gridX]);
            float maxDist = slotBaseSize.y + margins.y;
            float dist = Mathf.Min(maxDist, (slotPos - posCenter).magnitude);
            return centerSlotsScale + (Vector2.one - centerSlotsScale) * (dist / maxDist);
        }

        private Vector2 GetSlotSize(int gridX, int gridY, SlotItem slotItem)
        {
            var res = slotItem.slotType.spriteBaseSize;
            res.Scale(GetSlotScale(gridX, gridY, slotItem));
            return res;
        }

        private Vector2 GetSlotPos(int gridX, int gridY, Vector2 offset)
        {
            // The grid is centred on column 1 and row 1, with a pitch of size plus margin. With
            // the defaults, column 0, row 3 sits at (-192, 320) before the offset is added.
            int offsetX = gridX - centerX;
            int offsetY = gridY - centerY;
            return offset + new Vector2(slotsCenter.x + (offsetX) * (slotBaseSize.x + margins.x), slotsCenter.y + (offsetY) * (slotBaseSize.y + margins.y));
        }

    }
}
