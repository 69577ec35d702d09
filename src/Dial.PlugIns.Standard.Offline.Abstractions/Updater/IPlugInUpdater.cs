/*
 * Declares two parameterless updater operations: checking for updates and updating everything.
 */
namespace Dial.PlugIns.Standard.Offline.Abstractions.Updater;

public interface IPlugInUpdater
{
    void CheckForUpdates();
    void UpdateAll();
}
