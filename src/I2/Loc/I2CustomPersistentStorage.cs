/*
 * Declares an empty subclass of I2BasePersistentStorage that adds no members.
 */
namespace I2.Loc
{
	public class I2CustomPersistentStorage : I2BasePersistentStorage
	{
	}
}
