/*
 * Base for migration steps, each exposing a version number and a DoWork action to run.
 */
namespace Assets.Scripts.Business.Migration
{
	public abstract class MigrationTask
	{
		public abstract int LastMigrationVersion { get; }
		public abstract void DoWork();
	}
}
