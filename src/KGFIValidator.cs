using UnityEngine;

/**
 * A validator checks a behavoir and reports any problems with it.
 */
public interface KGFIValidator 
{
	/**
	 * Validates the behavoir and reports any issues. It will return with an
	 * error when the validation fails.
	 */
	KGFMessageList Validate();
}
