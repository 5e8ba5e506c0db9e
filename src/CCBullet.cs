// The weapon's bullet.
public class CCBullet : CCObject
{
}
