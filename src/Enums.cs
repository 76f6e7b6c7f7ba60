/*
 * Declares the enums that the game's classes switch on: enemy era, enemy, head, level, map and
 * projectile states, and side.
 */
namespace Kraken
{
    public enum Age { Prehistoric, Current, Future }

    public enum EnemyState { Moving, Crashing, Killed }

    public enum HeadState { Normal, Happy, Dying }

    public enum LevelState { Level1, Level2, Level3 }

    public enum MapState { Playing, Emerging, Dying }

    public enum ProjectileState { Moving, Done }

    public enum Side { LEFT, RIGHT }
}
