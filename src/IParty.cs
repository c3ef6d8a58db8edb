using UnityEngine;
using System.IO;

/// <summary>
/// Anything that lives in a level: it is drawn, processed, saved with the level and found by id.
/// </summary>
public interface IParty
{
	void useDefaultShader();
	void setGraphics(IGraphics graphics);
	IGraphics getGraphics();
	void setCamera(Camera camera);
	void setCamera(CCamera camera);
	void setMainCamera();
	Camera getCamera();
	void setAlpha(float alpha);
	float getAlpha();
	void setColor(Color color);
	Color getColor();
	void draw();

	void activate();
	void process();
	void release();
	bool isReleased();
	E_PARTY getType();
	bool isPausable();
	int getId();
	string getDataName();
	CLevel getLevel();
	void saveToStream(BinaryWriter bin, bool editorSave);
	void loadFromStream(BinaryReader bin, int version);
	void postLoad();
	void pauseOn();
	void pauseOff();

	Vector2 getPosite2();
	float getPositeX();
	float getPositeY();
	float getCenterY();
}
