/*
 * An interactable object that registers itself with the game state while it is in a room and
 * unregisters itself when it leaves.
 */
using PixelEngine;

namespace AdventureLib
{
    public class SimpleInteractObject : InteractableEntity
    {
        public SimpleInteractObject()
        {
        }

        public SimpleInteractObject(string imageName)
        {
            Image = PixGame.Instance.GetImage(imageName);
        }

        public override void AddedToRoom()
        {
            base.AddedToRoom();
            AdventureGameState.Instance.AddSimpleInteractEntity(this);
        }

        public override void RemovedFromRoom()
        {
            base.RemovedFromRoom();
            AdventureGameState.Instance.RemoveSimpleInteractEntity(this);
        }
    }
}
