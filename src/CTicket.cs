using UnityEngine;

/// <summary>
/// Price tag: a tag sprite with the price on it, in spectacles or, for bonuses in a level, in gold.
/// </summary>
public class CTicket : CLabel
{
	private const int SPECS_FRAME = 120;
	private const int GOLD_FRAME = 121;

	public CTicket(CDarkScene scene, int price) : this(scene, price, false)
	{
	}

	public CTicket(CDarkScene scene, int price, bool gold)
		: base("@x/gui/interface@small.bin", "@x/gui/interface@small.png", scene.getFont1(), true)
	{
		setFrame(gold ? GOLD_FRAME : SPECS_FRAME);

		getText().setHorAlign(E_HALIGN.MIDDLE);
		getText().setVerAlign(E_VALIGN.MIDDLE);
		getText().setColor(Color.white);
		getText().setText(price.ToString());

		// The price sits in the middle of the tag.
		setTextDelta(getCenterX(), getCenterY(), 0);
	}
} // CTicket
