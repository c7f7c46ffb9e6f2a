/*
 * Applies one of a few fixed font sizes to a UILabel, then removes this component after its first
 * frame. Awake clears fInvalidate and applies the serialized size. createAppSystemText loads the
 * label prefab and sets the requested size; it reapplies the size only if Awake has already run,
 * otherwise Awake picks up the new value.
 */
using UnityEngine;

public class AppSystemFontSetting : MonoBehaviour
{
	/// <summary>
	/// Values are point sizes written straight into UILabel.fontSize; Free leaves the label's own
	/// size unchanged.
	/// </summary>
	public	enum FontSize
	{
		Free	=	0,
		SizeA	=	36,
		SizeB	=	26,
		SizeC	=	21,
		SizeD	=	16,
	}

	/// <summary>
	/// Starting at Free lets the first refresh apply any size other than Free.
	/// </summary>
	private	FontSize	bkSize;

	private	UILabel	label;

	[SerializeField]
	FontSize	size = FontSize.SizeA;
	bool		fInvalidate = true;

	//===============================

	public	static	UILabel	createAppSystemText(string text, FontSize _size)
	{
		UILabel	label = null;

		GameObject target = MyUtils.loadResourcePrefab ("AppSystemLabel", "Prefab/AppCommon");
		if( target != null)
		{
			var	spMark = target.GetComponent<AppSystemFontSetting>();
			if( spMark != null) {
				spMark.size = _size;
				if( spMark.fInvalidate == false) {
					spMark.refreshFontSize();
				}
			}

			label = target.GetComponent<UILabel>();
			label.text = text;
		}
		return label;
	}

	void	Awake()
	{
		fInvalidate = false;
		bkSize = FontSize.Free;
		refreshFontSize ();
	}

	// Update is called once per frame
	void Update () {
		// Removes only this component; the label keeps the size already applied.
		Destroy (this);
	}

	void	refreshFontSize()
	{
		// Skips the work when the size is unchanged, e.g. SizeA requested again after SizeA.
		if( bkSize == size) {
			return;
		}
		bkSize = size;
		if( size == FontSize.Free) {
			return;
		}
		if( label == null) {
			label = gameObject.GetComponent<UILabel>();
		}

		label.fontSize = (int)size;
	}
}
