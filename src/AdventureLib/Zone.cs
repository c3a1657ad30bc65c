/*
 * A named group of rooms with a sky-gradient flag, true by default, that can report the bounding
 * rectangle of all its rooms.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AdventureLib
{
	public class Zone
	{
		public string Name { get; set; }
		public bool HasSkyGradient { get; set; }

		public List<Room> Rooms { get; private set; }

		public Zone()
		{
			this.HasSkyGradient = true;
			this.Rooms = new List<Room>();
		}

		public void AddRoom(Room room)
		{
			this.Rooms.Add(room);
		}

		/// <summary>
		/// Rooms at X 0–100 and 50–300 give minX 0 and maxX 300. With no rooms, the min values stay
		/// at float.MaxValue and the max values at float.MinValue.
		/// </summary>
		public virtual void GetZoneRectangle(out float minX, out float minY, out float maxX, out float maxY)
		{
			minX = float.MaxValue;
			minY = float.MaxValue;
			maxX = float.MinValue;
			maxY = float.MinValue;

			foreach (var room in this.Rooms)
			{
				minX = Math.Min(minX, room.StartX);
				minY = Math.Min(minY, room.StartY);
				maxX = Math.Max(maxX, room.EndX);
				maxY = Math.Max(maxY, room.EndY);
			}
		}
	}
}
