using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Owns the current scene. A scene is made from its type, its files are cached through the
/// resources manager together with the texts and fonts, and only then is it started.
/// </summary>
public class CScenesMgr : CObject
{
	private CGame game;
	private CFonts fonts;
	private CDarkScene scene;
	private Type nextType;
	private Type lastType;
	private bool loading;
	private bool prepared;
	private string language;
	private CPixel pixel;
	private CImage bar;

	public CScenesMgr(CGame _game)
	{
		game = _game;

		pixel = new CPixel(Color.white);
		bar = new CImage(pixel.getTexture());

		// The first cache holds only the texts and fonts; isPrepared waits for it.
		cache(null);
	}

	public override void release()
	{
		base.release();

		if (scene != null)
			scene.release();

		if (fonts != null)
			fonts.release();

		bar.release();
		pixel.release();
	}

	public void process()
	{
		if (loading)
		{
			if (Fwk.getResMgr().isCacheDone())
			{
				loading = false;

				// Texts and fonts are read again only when the language changed.
				if (language != getLoc().getLanguage() || fonts == null)
				{
					language = getLoc().getLanguage();
					getLoc().parseTexts(Fwk.getResMgr().getResource(getTextsFile()).getBytes());

					if (fonts != null)
						fonts.release();
					fonts = new CFonts(language);
				}

				prepared = true;

				if (scene != null)
					scene.start();
			}
		}
		else if (nextType != null)
		{
			// A switch asked from inside the current scene is done here, between frames.
			if (scene != null)
			{
				lastType = scene.GetType();
				scene.release();
			}

			scene = (CDarkScene)Activator.CreateInstance(nextType, new object[] { this });
			nextType = null;

			cache(scene);
			game.getCollector().onLoadingStart();
		}
		else if (scene != null)
			scene.process();
	}

	public void draw()
	{
		if (loading)
		{
			// Loading bar along the bottom of the screen.
			bar.setScale2(Render.getWidth() * Fwk.getResMgr().getCacheProgress(), Render.getHeight() * 0.02f);
			bar.draw();
		}
		else if (scene != null)
			scene.draw();
	}

	public bool isPrepared()
	{
		return prepared;
	}

	public void switchScene(Type sceneType)
	{
		nextType = sceneType;
	}

	/// <summary>
	/// Type of the scene before the current one; null for the first scene of the game.
	/// </summary>
	public Type getLastSceneType()
	{
		return lastType;
	}

	public CGame getGame()
	{
		return game;
	}

	public CStore getStore()
	{
		return game.getStore();
	}

	public CLoc getLoc()
	{
		return game.getLoc();
	}

	public string getText(string key)
	{
		return game.getLoc().getText(key);
	}

	public CFonts getFonts()
	{
		return fonts;
	}

	/// <summary>
	/// The texts and fonts of the next language are loaded with the next scene switch.
	/// </summary>
	public void nextLanguage()
	{
		getLoc().nextLanguage();
	}

	private string getTextsFile()
	{
		return "texts/" + getLoc().getLanguage() + ".txt";
	}

	private void cache(CDarkScene _scene)
	{
		LinkedList<string> files = CFonts.getFiles(getLoc().getLanguage());
		files.AddLast(getTextsFile());

		if (_scene != null)
			_scene.addFiles(files);

		Fwk.getResMgr().cacheFiles(files);
		loading = true;
	}
}
