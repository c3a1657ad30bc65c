/*
 * Builds the kitchen with Mom, a table, a shelf, a fridge holding the steak, a stove and a sink.
 * The table's add-item callback runs TableItemAdded. When a wine bottle or ice cream is placed
 * there, that method awards an achievement, turns off the item's collision, closes the table and
 * has Mom drink.
 */
using AdventureLib;
using PixelEngine;

namespace Alone
{
    public class Kitchen : InsideRoom
    {
        private Table table;

        public Mom Mom { get; private set; }

        public Sink Sink { get; private set; }

        public Kitchen() : base("HouseFront", 1, 0, "Kitchen")
        {
            PlayerSayText = "Mom's on the phone again.\nShe's so noisy!";

            //mom
            Mom = new Mom();
            Mom.X = StartX + PixGame.PixelScale * 60;
            Mom.Y = FloorMid - Mom.Height;
            AddObject(Mom);

            //table
            table = new Table();
            table.X = StartX + PixGame.PixelScale * 35;
            table.Y = FloorMid - table.Height;
            // The table calls this whenever an item is added. Any other item leaves everything
            // unchanged.
            table.OnAddItem = TableItemAdded;
            AddObject(table);

            //kitchen shelf
            var shelf = new SimpleObject("KitchenShelf");
            shelf.X = StartX + PixGame.PixelScale * 45;
            shelf.Y = StartY + PixGame.PixelScale * 10;
            AddObject(shelf);

            //fridge
            Fridge fridge = new Fridge();
            // Fridge, stove and sink line up leftward from the right wall, each overlapping its
            // neighbor by one scaled pixel. With the fridge at 200, a 40-wide stove and a scale of
            // 4, the stove lands at 164.
            fridge.X = EndX - fridge.Width - PixGame.PixelScale * 10;
            fridge.Y = FloorBack - fridge.Height;
            AddObject(fridge);

            fridge.AddItem(new Steak());

            //stove
            var stove = new SimpleObject("Stove");
            stove.X = fridge.X - stove.Width + PixGame.PixelScale;
            stove.Y = FloorBack - stove.Height;
            AddObject(stove);

            //sink
            Sink = new Sink();
            Sink.X = stove.X - Sink.Width + PixGame.PixelScale;
            Sink.Y = FloorBack - Sink.Height;
            AddObject(Sink);
        }

        private void TableItemAdded()
        {
            //once the wine bottle or ice cream is put on the table, mom gets a bit tipsy
            if (table.Item is WineBottle || table.Item is IceCream)
            {
                // Without an achievement interface, only the award is skipped. Mom still reacts.
                if (AppStore.AchievementInterface != null)
                    AppStore.AchievementInterface.AwardAchievement("MomDistracted");

                table.Item.CollisionEnabled = false;
                table.Open = false;

                Mom.DrinkWine();
            }
        }
    }
}
