/*
 * Hallway with a kitty bed. CanExtendLadder decides from bounding boxes whether a ladder sits
 * under the trapdoor. Update awards the MusicOff achievement once, the first time the player is
 * here while the phone is docked with its music off.
 */
using AdventureLib;
using Alone;
using PixelEngine;

namespace Alone
{
    public class Hallway : InsideRoom
    {
        private bool awardedSmooth;

        public Hallway() : base("HouseFront", Room.RoomWidth, -29f * PixGame.PixelScale, "Hallway")
        {
            //kitty bed
            var bed = new KittyBed();
            bed.X = StartX + 80 * PixGame.PixelScale;
            bed.Y = FloorMid - bed.Height;
            AddObject(bed);
        }

        public bool CanExtendLadder(Ladder ladder)
        {
            // True only when the ladder starts right of the trapdoor's X and ends left of its
            // right edge. With a trapdoor spanning 100 to 150, a ladder at 110 to 140 passes,
            // while one starting at 90 or ending at 160 fails.
            if (ladder.X > Trapdoor.Instance.X)
                return ladder.BoundingBox.Right < Trapdoor.Instance.BoundingBox.Right;
            else
                return false;
        }

        public override void Start()
        {
            base.Start();
        }

        public override void Stop()
        {
            base.Stop();
        }

        public override void Update(float secondsElapsed)
        {
            base.Update(secondsElapsed);

            //award achievement for smooth moves
            if (InGame.Instance.Player.Room == this)
            {
                if (!awardedSmooth)
                {
                    if (PhoneDock.Instance.Docked && !PhoneDock.Instance.MusicOn)
                    {
                        // Without an achievement interface the flag stays unset, so the award is
                        // tried again on later updates.
                        if (AppStore.AchievementInterface != null)
                        {
                            AppStore.AchievementInterface.AwardAchievement("MusicOff");

                            awardedSmooth = true;
                        }
                    }
                }
            }
        }
    }
}
