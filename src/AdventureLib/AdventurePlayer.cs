/*
 * Drives the player-controlled actor. Each Update runs base movement, picks walk or stand
 * animation sequences from horizontal speed DX, and stops the player against the near side of a
 * closed SideDoor. It then finds the closest inventory item and interactable entities, chooses the
 * targets for the "Interact" and "Item" inputs, publishes the matching action strings through
 * AdventureGameState, and carries out any click. The three colliding fields are written in Update
 * and read by UpdateContext and the input handling. RemovedFromGame clears them along with the
 * carried Item.
 */
using PixelEngine;
using System;
using System.Text;

namespace AdventureLib
{
	public class AdventurePlayer : BehavingActor
	{
		/// <summary>
		/// False while frozen or while any popup is open; UpdateContext and Update then clear the
		/// shared action context, and Update skips all target and input handling.
		/// </summary>
		public virtual bool CanInteract => !Frozen && AdventureGameState.Instance.PopupCount == 0;

		public bool Frozen { get; private set; }

		/// <summary>
		/// Target of the "Interact" input: the winner between the closest item and the closest
		/// interactable entity that accepts this player.
		/// </summary>
		protected InteractableEntity collidingEntity;
		/// <summary>
		/// Target for using the carried Item; it can be null even while an Item is held.
		/// </summary>
		protected InteractableEntity collidingItemInteractableEntity;
		/// <summary>
		/// Closest touching inventory item, used for pickup and for the "hands full" message.
		/// </summary>
		protected InventoryItem collidingItem;
		/// <summary>
		/// While above zero, Update counts it down by elapsed seconds and does not change animation
		/// sequences.
		/// </summary>
		private float suppressWalkAnimationSeconds;
		/// <summary>
		/// Lets interact and take strings survive one UpdateContext call after moving starts.
		/// Stopped, it is set to 1; the first moving call lowers it to 0 and still builds them; the
		/// next moving call skips them.
		/// </summary>
		private int frameDelay;
		/// <summary>
		/// Delegate for CheckItemInteract, created on first use and reused on later frames.
		/// </summary>
		private Func<Pix2DCollidableObject, bool> itemInteractCheck;
		public InventoryItem Item
		{
			get;
			set;
		}
		/// <summary>
		/// Reused each call; UpdateContext clears both before rebuilding them.
		/// </summary>
		private StringBuilder interactActionString = new StringBuilder();
		private StringBuilder itemActionString = new StringBuilder();
		public virtual bool DoSpeedRelativeAnimation
		{
			get;
			set;
		}

		/// <summary>
		/// The text bubble is yellow, avoids the action context, and its text depth is lowered by
		/// 0.01.
		/// </summary>
		public AdventurePlayer()
		{
			SetCollisionGroup("Player");
			TextBubble.Text.Color = PixColor.Yellow;
			TextBubble.AvoidActionContext = true;
			TextBubble.Text.Depth -= 0.01f;
			DoSpeedRelativeAnimation = true;
		}

		/// <summary>
		/// Each time the player enters the game, it is unfrozen and may move but may not open
		/// doors.
		/// </summary>
		public override void AddedToGame()
		{
			base.AddedToGame();
			Frozen = false;
			CanMove = true;
			CanOpenDoors = false;
		}

		/// <summary>
		/// Drops every target reference and the held item, then republishes the context so no stale
		/// strings remain.
		/// </summary>
		public override void RemovedFromGame()
		{
			base.RemovedFromGame();
			collidingEntity = null;
			collidingItemInteractableEntity = null;
			collidingItem = null;
			Item = null;
			UpdateContext();
		}

		/// <summary>
		/// DX is zeroed so the player halts at once, and setting Frozen makes CanInteract false.
		/// </summary>
		public override void Freeze()
		{
			DX = 0;
			CanMove = false;
			Frozen = true;
		}

		public override void Unfreeze()
		{
			CanMove = true;
			Frozen = false;
		}

		public void SuppressWalkAnimation(float seconds)
		{
			suppressWalkAnimationSeconds = seconds;
		}

		/// <summary>
		/// The "Step" sound plays only while moving horizontally.
		/// </summary>
		public void Step()
		{
			if (DX != 0)
			{
				PixGame.Instance.PlaySound("Step");
			}
		}

		/// <summary>
		/// Builds the interact string and the item string and passes both to AdventureGameState.
		/// Using the held item on a target takes priority over taking a loose item, and dropping or
		/// the default string fills in only when nothing else was written.
		/// </summary>
		public virtual void UpdateContext()
		{
			if (!CanInteract)
			{
				AdventureGameState.Instance.SetActionContext(null, null);
				return;
			}

			interactActionString.Clear();
			itemActionString.Clear();
			// Trace: standing sets frameDelay to 1 and builds strings; the first moving call drops
			// it to 0 and builds; the second moving call finds DX != 0 and frameDelay 0 and skips
			// to the fallbacks.
			if (DX == 0 || frameDelay > 0)
			{
				if (frameDelay > 0 && DX != 0)
				{
					frameDelay--;
				}
				else
				{
					frameDelay = 1;
				}

				if (collidingEntity != null)
				{
					collidingEntity.AppendActionString(interactActionString);
				}
				if (Item != null && Item.IsInteractable && collidingItemInteractableEntity != null && collidingItemInteractableEntity.CanItemInteract(Item))
				{
					if (collidingItemInteractableEntity.CanItemInteract(Item))
					{
						itemActionString.Append(collidingItemInteractableEntity.GetItemInteractText(Item));
					}
				}
				else if (collidingItem != null && collidingItem.CanPickup() && CanPickUp(collidingItem))
				{
					// An item inside a container is offered for taking only while that container
					// is open.
					if (collidingItem.Container == null || collidingItem.Container.Open)
					{
						collidingItem.AppendTakeActionString(itemActionString);
					}
				}
			}

			// Drop text is the fallback when no use or take text was written; the default string,
			// null here, comes last.
			if (itemActionString.Length == 0 && Item != null && Item.CanDrop)
			{
				Item.AppendDropActionString(itemActionString);
			}
			if (itemActionString.Length == 0)
			{
				itemActionString.Append(GetDefaultItemActionString());
			}
			AdventureGameState.Instance.SetActionContext(interactActionString, itemActionString);
		}

		protected virtual string GetDefaultItemActionString()
		{
			return null;
		}

		public override bool CanPickUp(InventoryItem item)
		{
			return true;
		}

		/// <summary>
		/// With a "StepLeft" sequence, plays the step matching the current sequence's Left or Right
		/// suffix, and plays nothing for other names; without one, it switches pose.
		/// </summary>
		public void DoInteractAnimation()
		{
			if (Animation.HasSequence("StepLeft"))
			{
				if (Animation.CurrentSequence.Name.EndsWith("Left"))
				{
					Animation.PlaySequence("StepLeft");
				}
				else if (Animation.CurrentSequence.Name.EndsWith("Right"))
				{
					Animation.PlaySequence("StepRight");
				}
			}
			else
			{
				SwitchPose();
			}
		}

		/// <summary>
		/// Counts consecutive Updates with DX == 0, used to delay the switch to a standing
		/// sequence.
		/// </summary>
		private int zeroFrames;

		public override void Update(float secondsElapsed)
		{
			// DX is captured before base.Update so a stop during this frame can be detected
			// further down.
			float previousDX = DX;
			base.Update(secondsElapsed);
			if (suppressWalkAnimationSeconds > 0)
			{
				suppressWalkAnimationSeconds -= secondsElapsed;
			}
			else if (DoSpeedRelativeAnimation)
			{
				if (DX > 0 && Animation.CurrentSequence.Name != "WalkRight")
				{
					Animation.PlaySequence("WalkRight");
				}
				if (DX < 0 && Animation.CurrentSequence.Name != "WalkLeft")
				{
					Animation.PlaySequence("WalkLeft");
				}

				if (DX == 0)
				{
					zeroFrames++;
				}
				else
				{
					zeroFrames = 0;
				}
				// Only after more than 10 still frames does a Walk sequence become the standing
				// one that faces the same way; other sequences are left alone.
				if (zeroFrames > 10 && Animation.CurrentSequence.Name != "Stand")
				{
					if (Animation.CurrentSequence.Name == "WalkLeft")
					{
						Animation.PlaySequence("StandLeft");
					}
					else if (Animation.CurrentSequence.Name == "WalkRight")
					{
						Animation.PlaySequence("StandRight");
					}
				}

				if (Animation.CurrentSequence.Name.StartsWith("Walk"))
				{
					// Playback speed follows movement speed: DX 100 with PixelScale 2 gives 100 *
					// 0.14 / 2 = 7.
					Animation.CurrentSequence.AnimationSpeed = Math.Abs(DX) * 0.14f / PixGame.PixelScale;
				}
			}

			// Fix for getting stuck on doors when closing them
			SideDoor door = Scene.CheckClosestCollision(this, Mask, "Interactable", (Pix2DCollidableObject obj) => { return obj is SideDoor; }) as SideDoor;
			// Stops the player only when moving toward the door's centre: left of centre and
			// moving right, or right of centre and moving left.
			if (door != null && !door.Open)
			{
				if (X < door.X + (door.Width / 2) && DX > 0)
				{
					Stop();
				}
				if (X > door.X + (door.Width / 2) && DX < 0)
				{
					Stop();
				}
			}

			if (!CanInteract)
			{
				AdventureGameState.Instance.SetActionContext(null, null);
				return;
			}

			// Republishes the context on the frame movement stops, so the frameDelay logic sees DX
			// == 0.
			if (DX == 0 && previousDX != 0)
			{
				UpdateContext();
			}

			// Three searches: the closest item, the closest interactable that accepts this player,
			// and, only while holding an Item, the closest interactable that accepts that Item.
			InventoryItem closeCollidingItem = Scene.CheckClosestCollision(this, "InventoryItem") as InventoryItem;
			var closeCollidingEntity = Scene.CheckClosestCollision(this, Mask, "Interactable", (Pix2DCollidableObject entity) => { InteractableEntity actual = entity as InteractableEntity; if (actual == null) { return false; } return actual.CanInteract(this); }) as InteractableEntity;
			InteractableEntity closeCollidingItemInteractableEntity = null;
			if (Item != null)
			{
				if (itemInteractCheck == null)
				{
					itemInteractCheck = CheckItemInteract;
				}
				closeCollidingItemInteractableEntity = Scene.CheckClosestCollision(this, Mask, "Interactable", itemInteractCheck) as InteractableEntity;
			}

			InteractableEntity newCollidingEntity = null;
			// An item wins the Interact target if it has look text and the entity lacks action
			// text or has look text too, or if it has action text but no look text. An entity then
			// replaces it at equal or higher CollisionPriority.
			if (closeCollidingItem != null)
			{
				if (closeCollidingItem.LookAtString != null)
				{
					if (closeCollidingEntity == null || closeCollidingEntity.ActionString == null || closeCollidingEntity.LookAtString != null)
					{
						newCollidingEntity = closeCollidingItem;
					}
				}
				else if (closeCollidingItem.ActionString != null)
				{
					newCollidingEntity = closeCollidingItem;
				}
			}
			if (closeCollidingEntity != null)
			{
				if (newCollidingEntity == null || closeCollidingEntity.CollisionPriority >= newCollidingEntity.CollisionPriority)
				{
					newCollidingEntity = closeCollidingEntity;
				}
			}

			// The closest item can itself receive the held Item; here a tie in CollisionPriority
			// goes to the item.
			if (closeCollidingItem != null && closeCollidingItem.IsItemInteractable && Item != null && Item.IsInteractable && closeCollidingItem.CanItemInteract(Item))
			{
				if (closeCollidingItemInteractableEntity == null || closeCollidingItem.CollisionPriority >= closeCollidingItemInteractableEntity.CollisionPriority)
				{
					closeCollidingItemInteractableEntity = closeCollidingItem;
				}
			}

			if (collidingEntity != newCollidingEntity)
			{
				collidingEntity = newCollidingEntity;
			}

			if (collidingItem != closeCollidingItem)
			{
				collidingItem = closeCollidingItem;
			}

			if (collidingItemInteractableEntity != closeCollidingItemInteractableEntity)
			{
				collidingItemInteractableEntity = closeCollidingItemInteractableEntity;
			}

			// Runs every frame after the targets are refreshed, so the shown strings always match
			// the current targets.
			UpdateContext();

			if (PixGame.InputManager.WasClicked("Interact", this) && collidingEntity != null)
			{
				// The player's CanInteractWith can refuse the interaction; the context is
				// republished either way.
				if (CanInteractWith(collidingEntity))
				{
					collidingEntity.Interact(this);
					DoInteractAnimation();
				}
				UpdateContext();
			}

			// Holding an Item: use it on a target, otherwise report full hands if a pickup is
			// possible, otherwise drop it. Empty-handed: pick up the touched item, otherwise run
			// the default item action.
			if (PixGame.InputManager.WasClicked("Item", this))
			{
				if (Item != null)
				{
					if (collidingItemInteractableEntity != null && Item != null && Item.IsInteractable && collidingItemInteractableEntity.CanItemInteract(Item) && CanItemInteractWith(Item))
					{
						collidingItemInteractableEntity.ItemInteract(Item);
						DoInteractAnimation();
						UpdateContext();
					}
					else if (collidingItem != null && collidingItem.CanPickup() && CanPickUp(collidingItem))
					{
						SayText("My hands are full!", 2);
					}
					else if (Item != null && Item.CanDrop)
					{
						DoInteractAnimation();
						DropItem();
					}
				}
				else if (collidingItem != null && collidingItem.CanPickup() && CanPickUp(collidingItem))
				{
					// Pickup returns the item now held; Item changes only when that result is not
					// null.
					collidingItem = collidingItem.Pickup(this, true);
					if (collidingItem != null)
					{
						Item = collidingItem;
					}
				}
				else
				{
					DoDefaultItemAction();
				}
			}
		}

		/// <summary>
		/// Called only through itemInteractCheck, which is searched only while Item is not null.
		/// </summary>
		private bool CheckItemInteract(Pix2DCollidableObject entity)
		{
			InteractableEntity actual = entity as InteractableEntity;
			if (actual == null)
			{
				return false;
			}
			return Item.IsInteractable && actual.CanItemInteract(Item);
		}

		protected virtual void DoDefaultItemAction() { }

		public override void Stop()
		{
			base.Stop();
		}

		/// <summary>
		/// Dropping uses momentum by default.
		/// </summary>
		public virtual void DropItem()
		{
			DropItem(true);
		}

		public virtual void DropItem(bool useMomentum)
		{
			// Item is cleared only when Drop reports success; on failure the player keeps holding
			// it.
			if (Item != null && Item.Drop(this, useMomentum))
			{
				Item = null;
			}
		}
	}
}
