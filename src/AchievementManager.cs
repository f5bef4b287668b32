/*
 * Counts squashed creatures on a singleton; each OnCreatureSquashed call adds exactly one.
 */
namespace Achievements
{
    public class AchievementManager : SingletonInstance<AchievementManager>
    {
        public int CreaturesSquashed { get; private set; }

        public void OnCreatureSquashed()
        {
            CreaturesSquashed++;
        }
    }
}
