/*
 * Holds a sound name and whether playing it should change an arcade occupier's pose.
 */
namespace AdventureLib
{
    public class GameSound
    {
        public string Name;
        public bool IsActive;

        public GameSound(string name, bool isActive)
        {
            Name = name;
            IsActive = isActive;
        }
    }
}
