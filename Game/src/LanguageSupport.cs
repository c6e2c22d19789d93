/*
 * Switches the UI between its normal fonts and one alternate font by repointing the replacement of
 * each reference font. The singleton is an asset loaded lazily from Resources. The static
 * ChangeFont goes through Instance, and Change then gives all nine references either their
 * matching normal font or ChinaFont.
 */
using UnityEngine;

public class LanguageSupport : ScriptableObject
{
	/// <summary>
	/// Cached asset; stays null until Instance is first read.
	/// </summary>
	static LanguageSupport instance = null;
	
	/// <summary>
	/// These reference fonts get their replacement rewritten; each is paired with the same-named
	/// field below.
	/// </summary>
	[SerializeField] UIFont halfBoldPixelReference;
	[SerializeField] UIFont halfBoldPixelStrokeReference;
	[SerializeField] UIFont PT_boldReference;
	[SerializeField] UIFont PT_bold2Reference;
	[SerializeField] UIFont PT_bold_greenReference;
	[SerializeField] UIFont PT_bold_redReference;
	[SerializeField] UIFont munro_strokeReference;
	[SerializeField] UIFont tempFontReference;
	[SerializeField] UIFont currencyFontReference;

	[SerializeField] UIFont halfBoldPixel;
	[SerializeField] UIFont halfBoldPixelStroke;
	[SerializeField] UIFont PT_bold;
	[SerializeField] UIFont PT_bold2;
	[SerializeField] UIFont PT_bold_green;
	[SerializeField] UIFont PT_bold_red;
	[SerializeField] UIFont munro_stroke;
	[SerializeField] UIFont tempFont;
	[SerializeField] UIFont currencyFont;
	/// <summary>
	/// Used for every reference when normal is false.
	/// </summary>
	[SerializeField] UIFont ChinaFont;


    public static void ChangeFont(bool normal)
    {
    	// If Resources has no LanguageSupport asset, the call does nothing.
    	if(Instance != null)
    		Instance.Change(normal);
    }

    public void Change(bool normal)
    {
    	// If an unassigned reference throws, the error is logged and the assignments made before
    	// it remain, leaving a partial switch.
    	try{
	    	if(normal)
	    	{
				halfBoldPixelReference.replacement = halfBoldPixel;
				halfBoldPixelStrokeReference.replacement = halfBoldPixelStroke;
				PT_boldReference.replacement = PT_bold;
				PT_bold2Reference.replacement = PT_bold2;
				PT_bold_greenReference.replacement = PT_bold_green;
				PT_bold_redReference.replacement = PT_bold_red;
				munro_strokeReference.replacement = munro_stroke;
				tempFontReference.replacement = tempFont;
				currencyFontReference.replacement = currencyFont;
	    	}
	    	else
	    	{
	    		halfBoldPixelReference.replacement = ChinaFont;
				halfBoldPixelStrokeReference.replacement = ChinaFont;
				PT_boldReference.replacement = ChinaFont;
				PT_bold2Reference.replacement = ChinaFont;
				PT_bold_greenReference.replacement = ChinaFont;
				PT_bold_redReference.replacement = ChinaFont;
				munro_strokeReference.replacement = ChinaFont;
				tempFontReference.replacement = ChinaFont;
				currencyFontReference.replacement = ChinaFont;
	    	}
    	}catch(System.Exception e)
    	{
    		Debug.LogError(e.Message);
    	}
    }


	public static LanguageSupport Instance
	{
		get
		{
			// A failed load leaves null, so the load is retried on the next read.
			if(ReferenceEquals(instance, null))
			{
				instance = Resources.Load("LanguageSupport")as LanguageSupport;
			}
			
			return instance;
		}
	}
}
