/// <summary>
/// Pool ids of enemy projectiles, cast to int for ObjectPoolerScript.GetPooledObject.
/// </summary>
public enum Entity
{
    EnemyBullet = 58,
    EnemyBallBullet = 60,
    RotatingFireBullet = 61
}
