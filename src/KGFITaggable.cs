using UnityEngine;

/**
 * Interface for object in which tags can be stored inside. 
 */
public interface KGFITaggable 
{
  /// <summary>
  /// Tags stored on the object.
  /// </summary>
  string[] GetTags();
}
