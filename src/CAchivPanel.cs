/*
 * Shows a notice panel in a level scene: an icon and a text line over a background sprite, all
 * drawn with the scene's GUI camera. prepare sets the icon frame and the text fetched by key
 * through getLoc, then reruns the layout. While shown, each process call counts down three
 * seconds, and the panel removes itself once time runs out or a touch is down.
 */
using UnityEngine;

public class CAchivPanel : CPanel {

	private const float SHOW_TIME = 3.0f;
	
	private CSprite back;
	private CSprite icon;
	private CStaticText description;
	private float leftTime;

	public CAchivPanel( CLevelScene scene ) : base( scene ) {
		
		back = new CSprite( "@x@/panels.bin", "@x@/panels.png" );
		back.setCamera( scene.getGuiCamera() );
		back.setFrame( 16 );
		
		icon = new CSprite( "@x/gui/gc.bin", "@x/gui/gc.png" );
		icon.setCamera( scene.getGuiCamera() );
		
		description = new CStaticText( scene.getFont1() );
		description.setCamera( scene.getGuiCamera() );
		description.setColor( Color.black );
		description.setLineWidth( getSizeX() * 0.8f );
		
		leftTime = SHOW_TIME;
		
		repeatPosite();
	}
	
	public void prepare( int achivIcon, string descrLoc ) {
		icon.setFrame( achivIcon );
		description.setText( getScene().getMgr().getLoc().getText( descrLoc ) );

		repeatPosite();
	}

	public override void release() {
		base.release();
		
		back.release();
		icon.release();
		description.release();
	}
	
	public override void draw() {
		base.draw();

		back.draw();
		icon.draw();
		description.draw();
	}
	
	public override void process() {
		base.process();
		
		if(isShowed()) {
			leftTime -= Timer.delta;
			
			if(leftTime <= 0 || Fwk.getTouch().isDown()) {
				getScene().removePanel( this );
			}
		}
	}

	public override Vector3 getSize() {
		return back.getSize();
	}

	public override Vector3 getMin() {
		return back.getMin();
	}

	public override void show() {
		base.show();
	}

	protected override void onChangePosite( ref Vector3 newPosite ) {
		base.onChangePosite( ref newPosite );
		
		// back is null until the constructor creates it, so earlier position calls do nothing
		// here.
		if(back != null) {
			back.setPosite( newPosite );
			
			// Spare height splits into three equal gaps: height 100, text 20 and icon 40 give gaps
			// of 13.3, the icon centre 33.3 below the top and the text centre 43.3 below that.
			float space = ( getSizeY() - description.getSizeY() - icon.getSizeY() ) / 3;
			
			float posY = newPosite.y + getMaxY() - space - icon.getSizeY() / 2;
			icon.setPosite( newPosite.x - icon.getCenterX(), posY - icon.getCenterY(), newPosite.z - 0.01f );
			posY -= icon.getSizeY() / 2 + space + description.getSizeY() / 2;
			description.setPosite( newPosite.x, posY, newPosite.z - 0.01f);
		}
	}
}
