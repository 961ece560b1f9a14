using UnityEngine;

/**
 * Interface which supports debugging abilitys inside KGF.
 */
public interface KGFIDebug 
{
 	
	/**
	 * Get the name of the debug unit.
	 */
	string GetName();
	
	/**
	 * Log the debug entry. It should store the entry or show it. Please carfeully check
	 * if the log should really be stored, because stored logs take some memory...
	 */
	void Log(KGFDebug.KGFDebugLog theLog);

	/// <summary>
	/// Overloads that add a stack trace and then a source object to the entry.
	/// </summary>
	void Log(KGFeDebugLevel theLevel, string theCategory, string theMessage);
	void Log(KGFeDebugLevel theLevel, string theCategory, string theMessage, string theStackTrace);
	void Log(KGFeDebugLevel theLevel, string theCategory, string theMessage, string theStackTrace, MonoBehaviour theObject);

	/**
	 * Set the mimum log level which should be logged.
	 */
	void SetMinimumLogLevel(KGFeDebugLevel theLevel);

	/**
	 * Get the current log level.
	 */
	KGFeDebugLevel GetMinimumLogLevel();

}
