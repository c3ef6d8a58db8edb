/*
 * A shop page that shows up to eight items, either towers or bonuses, as a four-by-two grid of
 * buttons under a localized heading. recreate builds one CItem per slot from the available data
 * lists and from the store's unlocked names, and gives each slot a state: LOCKED, UNLOCKED or
 * UNAVAILABLE. onChangePosite lays the heading and grid out between the shop's up and down lines.
 * onAction maps a button's action id back to its slot and opens a CItemScreen for that slot.
 */
using System.Collections.Generic;
using UnityEngine;

public class CItems: CObject3D, IActionsReceiver, ITouchHierarchi, IScrolled
{
	/// <summary>
	/// Item buttons use ids from ACTION_ITEM (4) upward, so slot i fires 4+i and cannot collide
	/// with ACTION_PURSE (1).
	/// </summary>
	private const int ACTION_PURSE = 1;
	private const int ACTION_ITEM = ACTION_PURSE+3;

	private CShop shop;
	/// <summary>
	/// Always eight slots after recreate; onChangePosite's i%4 and i/4 arrange them as two rows of
	/// four.
	/// </summary>
	private CItem[] items;//8
	private CStaticText name;
	/// <summary>
	/// Chooses which list fills the slots; getNumber reports it as 0 for towers and 1 for bonuses.
	/// </summary>
	private bool enableTowers;
		
	public CItems(CShop _shop, int _scrolledNum)
	{
		shop = _shop;
		
		name = new CStaticText(shop.getScene().getFont2());
		name.setColor(Color.black);
		
		// A scrolled number of 0 selects towers, matching getNumber's 0; any other value selects
		// bonuses.
		recreate(_scrolledNum == 0);
	}
	
	public override void release()
	{
		base.release();
		
		for (int i=0; i<items.Length; i++)
		{
			items[i].ticket.release();
			items[i].button.release();
		}
		name.release();
	}
	
	public void draw()
	{
		for (int i=0; i<items.Length; i++)
		{
			items[i].button.draw();
			// Only locked slots show their price ticket; unlocked and unavailable slots show just
			// the button.
			if (items[i].state == E_STATE.LOCKED)
				items[i].ticket.draw();
		}
		name.draw();
	}
	
	public void process()
	{
	}
	
	public int getNumber()
	{
		// Mirrors the constructor's mapping, so passing this value back as _scrolledNum rebuilds
		// the same page.
		if (enableTowers)
			return 0;
		else
			return 1;
	}
	
	public bool isTouchEnabled()
	{
		return shop.isTouchEnabled();
	}
	
	public void onAction(int actId)
	{
		// Ids at or above ACTION_ITEM are slot buttons; subtracting it gives the slot index, e.g.
		// id 6 becomes slot 2.
		if (actId >= ACTION_ITEM)
		{
			actId -= ACTION_ITEM;
			CItemScreen screen = (CItemScreen)shop.addScreen(typeof(CItemScreen));
			// The detail screen gets a copy of the button sprite set to the slot's current frame,
			// so it shows the same icon.
			CSprite icon = items[actId].button.cloneSprite();
			icon.setFrame(items[actId].button.getCurFrame());
			E_ITEM_TYPE type;
			if (enableTowers)
				type = E_ITEM_TYPE.TOWER;
			else
				type = E_ITEM_TYPE.BONUS;
			// A locked item gets the full prepare with data name, price and unlock level; an
			// unlocked one gets only its name and description.
			if (items[actId].state == E_STATE.LOCKED)
				screen.prepare(icon, type, items[actId].dataName, items[actId].price, items[actId].unlock, items[actId].nameLoc, items[actId].descriptionLoc);
			else
				screen.prepare(icon, items[actId].nameLoc, items[actId].descriptionLoc);
			shop.resetScroll();
		} else
		if (actId == ACTION_PURSE)
		{
			shop.addScreen(typeof(CPurseScreen));
		}
	}
	
	public void recreate()
	{
		// Rebuilds with the current category, e.g. after the store's unlocked lists change.
		recreate(enableTowers);
	}
	
	private void recreate(bool _enableTowers)
	{
		enableTowers = _enableTowers;
		if (enableTowers)
			name.setText(shop.getScene().getMgr().getText("towers"));
		else
			name.setText(shop.getScene().getMgr().getText("bonuses"));
		
		// On the first call items is still null; later calls release the old buttons and tickets
		// before replacing them.
		if (items != null)
		{
			for (int i=0; i<items.Length; i++)
			{
				items[i].ticket.release();
				items[i].button.release();
			}
		}
		
		items = new CItem[8];
		
		SMakeObjectData[] towers = DB.makeAvailableTowers();
		SMakeObjectData[] bonuses = DB.makeAvailableBonuses();
		for (int i=0; i<items.Length; i++)
		{
			items[i] = new CItem();
			items[i].state = E_STATE.LOCKED;
			
			// 50 and 51 are the defaults and stay in use only for slots beyond the data list,
			// which then look the same in every empty slot.
			int frame;
			if (enableTowers)
				frame = 50;
			else
				frame = 51;
			
			LinkedList<string> unlocked = null;
			
			if (enableTowers)
			{
				// TOWER
				unlocked = shop.getScene().getMgr().getStore().getUnlockedTowers();
				// Slots past the end of the available list become UNAVAILABLE with no data name,
				// price or unlock level set.
				if (i < towers.Length)
				{
					CTowerData towerData = (CTowerData)DB.getData(towers[i].dataName);
					frame = towerData.iconFrame;
					items[i].price = towerData.unlockSpecs;
					items[i].unlock = towerData.unlockLevel;
					items[i].descriptionLoc = towerData.description;
					items[i].nameLoc = towerData.name;
					items[i].dataName = towers[i].dataName;
					
					// A slot stays LOCKED unless its data name appears in the store's unlocked
					// list.
					if (unlocked.Contains(items[i].dataName)) items[i].state = E_STATE.UNLOCKED;
				} else
				{
					items[i].dataName = null;
					items[i].state = E_STATE.UNAVAILABLE;
				}
			} else
			{
				// BONUS
				unlocked = shop.getScene().getMgr().getStore().getUnlockedBonuses();
				if (i < bonuses.Length)
				{
					CBonusData bonusData = (CBonusData)DB.getData(bonuses[i].dataName);
					// Bonuses take bigIconFrame, while towers use iconFrame.
					frame = bonusData.bigIconFrame;
					items[i].price = bonusData.unlockSpecs;
					items[i].unlock = bonusData.unlockLevel;
					items[i].descriptionLoc = bonusData.description;
					items[i].nameLoc = bonusData.name;
					items[i].dataName = bonuses[i].dataName;
				
					if (unlocked.Contains(items[i].dataName)) items[i].state = E_STATE.UNLOCKED;
				} else
				{
					items[i].dataName = null;
					items[i].state = E_STATE.UNAVAILABLE;
				}
			}

			items[i].button = new CButton(
				"@x/gui/interface@small.bin",
				"@x/gui/interface@small.png",
				null,
				null,
				this, ACTION_ITEM+i,
				-1, frame, frame, frame);
			items[i].ticket = new CTicket(shop.getScene(), items[i].price);
			// UNAVAILABLE buttons are never made touchable, so onAction only ever sees slots that
			// have data.
			if (items[i].state == E_STATE.LOCKED || items[i].state == E_STATE.UNLOCKED)
			{
				items[i].button.enableTouch();
			}
		}
		
		repeatPosite();
	}

	enum E_STATE
	{
		UNLOCKED,
		LOCKED,
		UNAVAILABLE
	}

	class CItem
	{
		public CButton button;
		public CTicket ticket;
		public string dataName;
		public E_STATE state;
		public int price, unlock;
		public string nameLoc, descriptionLoc;
	}
	
	protected override void onChangePosite(ref Vector3 newPosite)
	{
		base.onChangePosite(ref newPosite);
		
		// Nothing to lay out before the first recreate; only the base position changes.
		if (items != null)
		{
			// Five equal gaps around four columns: with width 960 and button 200, gapX =
			// (960-800)/5 = 32, the first centre x = 132 and each column steps by dx = 232.
			float gapX = (Render.getWidth()-items[0].button.getSizeX()*4)/5f;
			float gapY = items[0].button.getSizeY()*0.5f;
			// The vertical space left after the heading, two button rows and the half-button gap
			// between rows is split into three equal gaps: above the heading, between heading and
			// grid, and below the grid.
			float gapYp = (shop.getUpLine()-shop.getDownLine()-name.getSizeY()-items[0].button.getSizeY()*2-gapY)/3.0f;

			float x = gapX + items[0].button.getSizeX()/2;
			float dx = gapX + items[0].button.getSizeX();
			float dy = gapY + items[0].button.getSizeY();

			float y = shop.getUpLine() - gapYp - name.getSizeY()/2;
			
			name.setPosite(
				newPosite.x+Render.getHalfWidth()-name.getCenterX(),
				newPosite.y +y,
				newPosite.z - 1f);
			
			// Moves y from the heading's centre to the centre of the first button row.
			y -= (name.getSizeY()/2 + gapYp + items[0].button.getSizeY()/2);
			for (int i=0; i<items.Length; i++)
			{
				items[i].button.setPosite(
					newPosite.x + x - items[i].button.getCenterX() + (i % 4) * dx,
					newPosite.y + y - items[i].button.getCenterY() - (i / 4) * dy,
					newPosite.z - 1f);
				// The ticket sits at 75% of the button's width and 20% of its height from the
				// button's minimum corner, 0.01 nearer in z so it draws over the button.
				items[i].ticket.setPosite(
					items[i].button.getPositeX() + items[i].button.getMinX() + items[i].button.getSizeX()*0.75f,
					items[i].button.getPositeY() + items[i].button.getMinY() + items[i].button.getSizeY()*0.2f,
					items[i].button.getPositeZ()-0.01f);
			}
			
			// The shop's arrows, when present, are kept level with the heading.
			if (shop.getArrows() != null)
				shop.getArrows().setPositeY(name.getPositeY());
		}
	}
}
