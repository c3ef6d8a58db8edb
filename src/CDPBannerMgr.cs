/*
 * Loads a web banner, caches it and shows it by sliding or fading it onto the screen. process()
 * has to run every frame: it finishes the web requests, picks an image made for the screen width
 * and falls back to a "default" image, then computes the show and hide positions. The IDPBanner
 * object draws the banner, gets the position and alpha set here, and receives debug and error
 * text. Config, image and the time of the last show are kept in files under banner.getSavePath().
 * Show requests obey a minimum gap between shows, and on app resume the config is fetched again
 * once a day has passed.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class CDPBannerMgr {
	/// <summary>
	/// The order matters: isReady treats HIDED and every later state as ready, and draw() runs for
	/// any state after INIT_BANNER.
	/// </summary>
	private enum E_STATE : int { DISABLED = 0, ERROR, LOAD_INFO, LOAD_IMAGE, LOAD_IMAGE2, INIT_BANNER, HIDED, SHOW, SHOWED, HIDE };

	private const float SPEED_640X = 800f;
	/// <summary>
	/// Alpha changes by 2 per second, so a full fade takes half a second.
	/// </summary>
	private const float ALPHA_SPEED = 2f;
	private const string CACHE_CONFIG_FILE = "banner_config.dat";
	private const string CACHE_IMAGE_FILE = "banner_image.dat";
	private const string BANNER_DATA_FILE = "banner_data.dat";
	/// <summary>
	/// One day in seconds. _onApplicationResume compares this with the time since the config was
	/// last loaded.
	/// </summary>
	private const long UPDATE_CONFIG_TIME = 1 * 24 * 60 * 60;
	
	/// <summary>
	/// The one pending web request, for either the config or an image; it is set to null once its
	/// result has been handled.
	/// </summary>
	private WWW request;
	private Texture2D imageTex;
	private IDPBanner banner;
	private GameObject resumer;
	/// <summary>
	/// The real size of the image in pixels. imageTex can be larger because it is rounded up to
	/// powers of two.
	/// </summary>
	private Vector2 imageSize;
	/// <summary>
	/// Keys from the web are lowercased. The image_resolution, image_width and image_height keys
	/// are added here and saved with the rest of the config.
	/// </summary>
	private Dictionary<string, string> config;

	private E_STATE state;
	private Vector2 screenSize;
	private float bannerSpeed;
	private Vector2 hidePosite;
	private Vector2 showPosite;
	/// <summary>
	/// Centre of the close button, measured from the banner's position, with y flipped against the
	/// image height.
	/// </summary>
	private Vector2 closePosite;
	private float closeRadius;
	/// <summary>
	/// The minimum gap between two shows, in seconds.
	/// </summary>
	private long showTimeDelta;
	/// <summary>
	/// When true the banner stays in place and fades in and out instead of sliding.
	/// </summary>
	private bool centered;
	private float alpha;
	/// <summary>
	/// Time.time at the previous process() call, used for the per-frame dt. showBanner and
	/// hideBanner reset it so an animation does not start with a long step.
	/// </summary>
	private float lastTime;
	/// <summary>
	/// A show that was asked for before loading finished; it is carried out when INIT_BANNER
	/// completes.
	/// </summary>
	private bool showAfterInit;
	private DateTime lastShowTime;
	private DateTime loadConfigTime;

	public CDPBannerMgr(IDPBanner _banner, Vector2 _screenSize) {
		if (_banner != null) {
			banner = _banner;
			screenSize = _screenSize;
			banner.onUse(this);
			// This very old date lets the first show pass the time check; load() then overwrites
			// it with the saved value, and a later _restart keeps it.
			lastShowTime = new DateTime(1989, 3, 9);
			_restart();
			// This hidden object forwards app resume events back to this manager; release()
			// destroys it.
			resumer = new GameObject("CDPBannerMgr.DPBannerResumerCom");
			resumer.AddComponent<DPBannerResumerCom>().bannerMgr = this;
			load();
		}
		else {
			state = E_STATE.DISABLED;
		}
	}

	/// <summary>
	/// Destroys the texture and saves the last show time before the banner is released.
	/// </summary>
	public void release() {
		if (banner != null) {
			if (imageTex != null) {
				UnityEngine.Object.DestroyImmediate(imageTex);
			}
			save();
			banner.release();
		}
		if (resumer != null) {
			UnityEngine.Object.DestroyImmediate(resumer);
		}
	}

	public void process() {
		if (banner != null) {
			// dt is measured on every call, even when nothing is moving.
			float dt = Time.time - lastTime;
			lastTime = Time.time;
			if (state == E_STATE.LOAD_INFO) {
				if (request.isDone) {
					banner.onDebug("end load config from web");
					string response = string.Empty;
					if (request.error == null) {
						// The body is lowercased only for the 404 test. The success branch decodes
						// the bytes again so values keep their case.
						response = Encoding.ASCII.GetString(request.bytes).ToLower();
					}
					// && binds tighter than ||. Either the error text holds "404", or the body
					// holds both "404" and "not found". In that case the cached config is
					// overwritten with an empty one, so a later fallback to the cache also fails.
					if (request.error != null && request.error.IndexOf("404") >= 0 || (response.IndexOf("404") >= 0 && response.IndexOf("not found") >= 0)) {
						banner.onDebug("load config from web response (detect 404): " + ((request.error == null) ? response : request.error));
						banner.onDebug("disable");
						request = null;
						config = new Dictionary<string, string>();
						saveConfig(config);
						stateError();
					}
					else if (request.error != null) {
						banner.onDebug("load config from web response: " + request.error);
						request = null;
						config = loadConfig();
						if (checkConfig(config)) {
							banner.onDebug("success restore banner from cache");
							// The cached image is reused only if it was made for this exact screen
							// width. A "default" image or another width leads to a download for
							// the current width.
							if (config.ContainsKey("image_resolution") && string.Compare(config["image_resolution"], "default", true) != 0 && float.Parse(config["image_resolution"]) == screenSize.x) {
								if (imageTex != null) {
									UnityEngine.Object.DestroyImmediate(imageTex);
								}
								imageTex = loadImage();
								imageSize.x = float.Parse(config["image_width"]);
								imageSize.y = float.Parse(config["image_height"]);
								state = E_STATE.INIT_BANNER;
								banner.onDebug("success restore image from cache '" + config["image_resolution"] + "'");
							}
							else {
								banner.onDebug("start load image from web '" + screenSize.x.ToString() + "'");
								// The URL has the form banner_path/width/banner_name, for example
								// ".../640/name" on a screen 640 wide.
								request = new WWW(config["banner_path"] + "/" + ((int)(screenSize.x)).ToString() + "/" + config["banner_name"]);
								state = E_STATE.LOAD_IMAGE;
							}
							// This is set even on the cache path, so a resume will not retry for a
							// day.
							loadConfigTime = DateTime.Now;
						}
						else {
							banner.onDebug("fail restore banner from cache");
							stateError();
						}
					}
					else {
						string responseOrg = Encoding.ASCII.GetString(request.bytes);
						banner.onDebug("success load config from web:\n" + responseOrg);
						request = null;
						try {
							responseOrg = responseOrg.Replace("\r", string.Empty);
							string[] lines = responseOrg.Split(new char[]{'\n'});
							config = new Dictionary<string, string>();
							// Lines without '=' are skipped.
							for (int i = 0; i < lines.Length; ++i) {
								if (lines[i].IndexOf('=') >= 0) {
									string[] pair = lines[i].Split(new char[]{'='}, 2);
									// Split at the first '=' only, so a value may hold '=' (a link's
									// query). A repeated key throws, and the catch below turns that
									// into an error.
									config.Add(pair[0].ToLower(), pair[1]);
								}
							}
							if (checkConfig(config)) {
								Dictionary<string, string> oldConfig = loadConfig();
								// If the banner name has not changed, the cached image details
								// carry over and the image is not downloaded again. A new name
								// drops them.
								if (oldConfig.ContainsKey("banner_name") && oldConfig["banner_name"] == config["banner_name"] && oldConfig.ContainsKey("image_resolution")) {
									config["image_resolution"] = oldConfig["image_resolution"];
									config["image_width"] = oldConfig["image_width"];
									config["image_height"] = oldConfig["image_height"];
								}
								if (config.ContainsKey("image_resolution") && string.Compare(config["image_resolution"], "default", true) != 0 && float.Parse(config["image_resolution"]) == screenSize.x) {
									if (imageTex != null) {
										UnityEngine.Object.DestroyImmediate(imageTex);
									}
									imageTex = loadImage();
									imageSize.x = float.Parse(config["image_width"]);
									imageSize.y = float.Parse(config["image_height"]);
									state = E_STATE.INIT_BANNER;
									banner.onDebug("success restore image from cache '" + config["image_resolution"] + "'");
								}
								else {
									banner.onDebug("start load image from web '" + screenSize.x.ToString() + "'");
									request = new WWW(config["banner_path"] + "/" + ((int)(screenSize.x)).ToString() + "/" + config["banner_name"]);
									state = E_STATE.LOAD_IMAGE;
								}
								loadConfigTime = DateTime.Now;
							}
							else {
								stateError();
								banner.onError("check config from web");
							}
						}
						catch (Exception e) {
							stateError();
							banner.onError("parse config: " + e.ToString());
						}
					}
				}
			}
			else if (state == E_STATE.LOAD_IMAGE || state == E_STATE.LOAD_IMAGE2) {
				if (request.isDone) {
					banner.onDebug("end load image from web");
					Texture2D tex = null;
					if (request.error == null) {
						tex = request.texture;
					}
					// An 8x8 texture counts as a failed download, the same as a network error.
					if (request.error == null && (tex.width != 8 || tex.height != 8)) {
						try {
							// The texture size is rounded up to powers of two, and the pixels are
							// copied into its lower-left corner. A 300x100 image gives a 512x128
							// texture while imageSize stays 300x100.
							int texW = calcMultiply2(tex.width);
							int texH = calcMultiply2(tex.height);
							if (imageTex != null) {
								UnityEngine.Object.DestroyImmediate(imageTex);
							}
							imageTex = new Texture2D(texW, texH, TextureFormat.ARGB32, false);
							Color[] clrs = tex.GetPixels(0, 0, tex.width, tex.height);
							imageTex.SetPixels(0, 0, tex.width, tex.height, clrs, 0);
							imageTex.Apply(false, false);
							imageSize = new Vector2(tex.width, tex.height);
							UnityEngine.Object.DestroyImmediate(tex);
							imageTex.wrapMode = TextureWrapMode.Clamp;
							imageTex.filterMode = FilterMode.Point;
							request = null;
							// image_resolution records which folder the image came from, so the
							// next start can decide whether the cached copy fits.
							if (state == E_STATE.LOAD_IMAGE) {
								config["image_resolution"] = screenSize.x.ToString();
							}
							else {
								config["image_resolution"] = "default";
							}
							banner.onDebug("success create image from web '" + config["image_resolution"] + "'");
							config["image_width"] = imageSize.x.ToString();
							config["image_height"] = imageSize.y.ToString();
							// Only the image is written here; the config is saved once INIT_BANNER
							// runs.
							saveImage(imageTex);
							state = E_STATE.INIT_BANNER;
						}
						catch (Exception e) {
							stateError();
							banner.onError("create image: " + e.ToString());
						}
					}
					else {
						banner.onDebug("load image from web response: " + ((request.error == null) ? "unknown 8x8" : request.error));
						if (tex != null) {
							UnityEngine.Object.DestroyImmediate(tex);
						}
						// If the width-specific image fails, a cached "default" image is reused
						// when one exists; otherwise the "default" image is downloaded. If that
						// one fails too, the state becomes ERROR.
						if (state == E_STATE.LOAD_IMAGE) {
							if (config.ContainsKey("image_resolution") && string.Compare(config["image_resolution"], "default", true) == 0) {
								if (imageTex != null) {
									UnityEngine.Object.DestroyImmediate(imageTex);
								}
								imageTex = loadImage();
								imageSize.x = float.Parse(config["image_width"]);
								imageSize.y = float.Parse(config["image_height"]);
								state = E_STATE.INIT_BANNER;
								banner.onDebug("success restore image from cache 'default'");
							}
							else {
								banner.onDebug("start load image from web 'default'");
								request = new WWW(config["banner_path"] + "/default/" + config["banner_name"]);
								state = E_STATE.LOAD_IMAGE2;
							}
						}
						else {
							banner.onError("load image from web: " + request.error);
							request = null;
							stateError();
						}
					}
				}
			}
			else if (state == E_STATE.INIT_BANNER) {
				// Every path into this state has already put image_resolution into config, which
				// is why the lookup below can index it directly.
				saveConfig(config);
				closeRadius = 0f;
				try {
					int index;
					string s;
					string resolution = config["image_resolution"];
					// The close button key is "close_" followed by the resolution. For example,
					// "close_640 = 30, 20, 15" on a 100-pixel-high image gives a centre of (30,
					// 80) and a radius of 15. With no match the radius stays 0 and there is no
					// close button.
					foreach (KeyValuePair<string, string> kvp in config) {
						index = kvp.Key.IndexOf("close_");
						if (index >= 0) {
							index += "close_".Length;
							s = kvp.Key.Substring(index, kvp.Key.Length - index);
							if (s == resolution) {
								s = kvp.Value.Replace(" ", string.Empty);
								string[] strs = s.Split(new char[]{','});
								closePosite.x = float.Parse(strs[0]);
								closePosite.y = imageSize.y - float.Parse(strs[1]);
								closeRadius = float.Parse(strs[2]);
								break;
							}
						}
					}
				}
				catch (Exception e) {
					banner.onError("parse close button: " + e.ToString());
				}
				showTimeDelta = 0;
				try {
					// time_delta is in minutes: 30 gives 1800 seconds. If it fails to parse, the
					// gap stays 0 and every show passes the check.
					showTimeDelta = int.Parse(config["time_delta"]) * 60;
				}
				catch (Exception e) {
					banner.onError("parse delta time: " + e.ToString());
				}
				// "min" and "max" are compared without case; any other value centres the banner on
				// that axis.
				string alignX = config["align_x"];
				string alignY = config["align_y"];
				centered = false;
				if (string.Compare(alignX, "min", true) == 0) {
					showPosite.x = 0f;
					if (string.Compare(alignY, "min", true) == 0) {
						showPosite.y = 0f;
						// An image wider than it is tall slides in vertically. Otherwise it slides
						// in from its own side: the left here, the right when aligned to the right.
						if (imageSize.x > imageSize.y) {
							hidePosite.x = showPosite.x;
							hidePosite.y = -imageSize.y;
						}
						else {
							hidePosite.x = -imageSize.x;
							hidePosite.y = showPosite.y;
						}
					}
					else if (string.Compare(alignY, "max", true) == 0) {
						showPosite.y = screenSize.y - imageSize.y;
						if (imageSize.x > imageSize.y) {
							hidePosite.x = showPosite.x;
							hidePosite.y = screenSize.y;
						}
						else {
							hidePosite.x = -imageSize.x;
							hidePosite.y = showPosite.y;
						}
					}
					else {
						showPosite.y = (screenSize.y - imageSize.y) / 2f;
						hidePosite.x = -imageSize.x;
						hidePosite.y = showPosite.y;
					}
				}
				else if (string.Compare(alignX, "max", true) == 0) {
					showPosite.x = screenSize.x - imageSize.x;
					if (string.Compare(alignY, "min", true) == 0) {
						showPosite.y = 0f;
						if (imageSize.x > imageSize.y) {
							hidePosite.x = showPosite.x;
							hidePosite.y = -imageSize.y;
						}
						else {
							hidePosite.x = screenSize.x;
							hidePosite.y = showPosite.y;
						}
					}
					else if (string.Compare(alignY, "max", true) == 0) {
						showPosite.y = screenSize.y - imageSize.y;
						if (imageSize.x > imageSize.y) {
							hidePosite.x = showPosite.x;
							hidePosite.y = screenSize.y;
						}
						else {
							hidePosite.x = screenSize.x;
							hidePosite.y = showPosite.y;
						}
					}
					else {
						showPosite.y = (screenSize.y - imageSize.y) / 2f;
						hidePosite.x = screenSize.x;
						hidePosite.y = showPosite.y;
					}
				}
				else {
					// For a banner centred horizontally at the min or max edge, a tall image
					// slides in from the left.
					showPosite.x = (screenSize.x - imageSize.x) / 2f;
					if (string.Compare(alignY, "min", true) == 0) {
						showPosite.y = 0f;
						if (imageSize.x > imageSize.y) {
							hidePosite.x = showPosite.x;
							hidePosite.y = -imageSize.y;
						}
						else {
							hidePosite.x = -imageSize.x;
							hidePosite.y = showPosite.y;
						}
					}
					else if (string.Compare(alignY, "max", true) == 0) {
						showPosite.y = screenSize.y - imageSize.y;
						if (imageSize.x > imageSize.y) {
							hidePosite.x = showPosite.x;
							hidePosite.y = screenSize.y;
						}
						else {
							hidePosite.x = -imageSize.x;
							hidePosite.y = showPosite.y;
						}
					}
					else {
						// A banner centred on both axes does not move; it starts fully transparent
						// and fades.
						showPosite.y = (screenSize.y - imageSize.y) / 2f;
						hidePosite = showPosite;
						centered = true;
						alpha = 0f;
					}
				}
				banner.onReinit(imageTex, imageSize);
				banner.setPosite2(hidePosite);
				// The slide speed scales with screen width: 800 px/s at a width of 640.
				bannerSpeed = SPEED_640X * screenSize.x / 640f;
				if (centered) {
					banner.setAlpha(alpha);
				}
				banner.onDebug("is ready");
				state = E_STATE.HIDED;
				// A waiting show is carried out now, still subject to the time gap.
				if (showAfterInit) {
					showAfterInit = false;
					showBannerAfter();
				}
			}
			else if (state == E_STATE.SHOW) {
				if (centered) {
					alpha += ALPHA_SPEED * dt;
					if (alpha >= 1f) {
						alpha = 1f;
						state = E_STATE.SHOWED;
					}
					banner.setAlpha(alpha);
				}
				else {
					// Each frame moves at most bannerSpeed*dt toward the target and snaps to it
					// when within one step. A 640-wide screen at dt 0.02 moves 16 px per frame.
					float maxPath = bannerSpeed * dt;
					Vector2 path = showPosite - banner.getPosite2();
					if (path.magnitude <= maxPath) {
						banner.setPosite2(showPosite);
						state = E_STATE.SHOWED;
					}
					else {
						banner.setPosite2(banner.getPosite2() + path.normalized * maxPath);
					}
				}
			}
			else if (state == E_STATE.HIDE) {
				if (centered) {
					alpha -= ALPHA_SPEED * dt;
					if (alpha <= 0f) {
						alpha = 0f;
						state = E_STATE.HIDED;
					}
					banner.setAlpha(alpha);
				}
				else {
					float maxPath = bannerSpeed * dt;
					Vector2 path = hidePosite - banner.getPosite2();
					if (path.magnitude <= maxPath) {
						banner.setPosite2(hidePosite);
						state = E_STATE.HIDED;
					}
					else {
						banner.setPosite2(banner.getPosite2() + path.normalized * maxPath);
					}
				}
			}
			// The banner's own per-frame work runs in every ready state, whether it is shown or
			// hidden.
			if (isReady()) {
				banner.process();
			}
		}
	}

	public void draw() {
		if (banner != null) {
			// The banner is drawn only once its image and positions are set up, which relies on
			// the enum order.
			if (state > E_STATE.INIT_BANNER) {
				banner.draw();
			}
		}
	}

	public bool isReady() {
		return state >= E_STATE.HIDED;
	}

	/// <summary>
	/// Also true while a show is still waiting for loading to finish. It is false during the
	/// slide-in.
	/// </summary>
	public bool isBannerShow() {
		return (state == E_STATE.SHOWED || showAfterInit);
	}

	public void showBannerAfter() {
		if (isReady()) {
			showBanner();
		}
		else if (state >= E_STATE.LOAD_INFO) {
			showAfterInit = true;
		}
	}

	public void showBanner() {
		if (isReady()) {
			// With a gap of 1800 seconds, a call 20 minutes after the last show is ignored. save()
			// stores the new time at once, so the gap also holds after the app restarts.
			if (new TimeSpan(DateTime.Now.Ticks - lastShowTime.Ticks).TotalSeconds >= showTimeDelta) {
				lastShowTime = DateTime.Now;
				state = E_STATE.SHOW;
				lastTime = Time.time;
				banner.onShow();
				showAfterInit = false;
				save();
			}
		}
	}

	/// <summary>
	/// Calling this when already hidden goes through HIDE, which snaps to the hide position on the
	/// next frame.
	/// </summary>
	public void hideBanner() {
		if (isReady()) {
			banner.onHide();
			showAfterInit = false;
			state = E_STATE.HIDE;
			lastTime = Time.time;
		}
	}

	public void hideBannerNow() {
		if (isReady()) {
			showAfterInit = false;
			state = E_STATE.HIDED;
			banner.setPosite2(hidePosite);
			// A centered banner hides where it shows, so it is hidden through its alpha.
			if (centered) {
				alpha = 0f;
				banner.setAlpha(0f);
			}
		}
	}
	
	public void onSuccessClick(Vector2 posite) {
		if (state == E_STATE.SHOWED) {
			// Only a fully shown banner reacts. The close circle is tested first, measured from
			// the banner's current position.
			if (closeRadius > 0f && (posite - banner.getPosite2() - closePosite).magnitude <= closeRadius) {
				hideBanner();
			}
			else if ((int)posite.x >= (int)banner.getPosite2().x && (int)posite.x < (int)(banner.getPosite2().x + imageSize.x) && (int)posite.y >= (int)banner.getPosite2().y && (int)posite.y < (int)(banner.getPosite2().y + imageSize.y) && imageTex.GetPixel((int)posite.x - (int)banner.getPosite2().x, (int)posite.y - (int)banner.getPosite2().y).a >= 0.5f) {
				banner.onClick();
				// The banner is hidden at once, before the link opens.
				hideBannerNow();
				Application.OpenURL(config["banner_link"]);
			}
		}
	}

	public void _onApplicationResume() {
		if (isReady() || state == E_STATE.ERROR) {
			// loadConfigTime keeps its default value until a config loads, so after a failure with
			// no config the first resume retries at once. After a load, a retry waits a full day.
			if (new TimeSpan(DateTime.Now.Ticks - loadConfigTime.Ticks).TotalSeconds >= UPDATE_CONFIG_TIME) {
				_restart();
			}
		}
	}

	public void _restart() {
		// Going back to LOAD_INFO makes isReady false and stops drawing until the new config and
		// image are ready.
		state = E_STATE.LOAD_INFO;
		banner.onDebug("start load config form web '" + banner.getRequestAddress() + "'");
		request = new WWW(banner.getRequestAddress());
	}

	private void stateError() {
	    // A waiting show is dropped so it cannot fire after a later restart succeeds.
	    showAfterInit = false;
		state = E_STATE.ERROR;
	}

	private bool checkConfig(Dictionary<string, string> cfg) {
		// These six keys are required. Image and close-button keys are optional.
		string[] keys = {"banner_path", "banner_name", "banner_link", "align_x", "align_y", "time_delta"};
		for (int i = 0; i < keys.Length; ++i) {
			if (cfg.ContainsKey(keys[i]) == false) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Rounds up to the next power of two by spreading the highest set bit into every lower bit:
	/// 300 becomes 299, then 511, then 512. 256 is returned unchanged.
	/// </summary>
	private int calcMultiply2(int val) {
		val--;
		for (int i = 1; (val & (val + 1)) != 0; i *= 2) {
			val |= (val >> i);
		}
		return (val + 1);
	}

	private Texture2D loadImage() {
		// Returns null when no config file is cached. Otherwise the PNG bytes from the image file
		// are decoded by LoadImage, which resizes the 2x2 placeholder texture.
		if (File.Exists(banner.getSavePath() + "/" + CACHE_CONFIG_FILE) == true) {
			FileStream f = Utils.openFile(banner.getSavePath() + "/" + CACHE_IMAGE_FILE);
			byte[] buffer = new byte[f.Length];
			f.Read(buffer, 0, buffer.Length);
			f.Close();
			Texture2D tex = new Texture2D(2, 2, TextureFormat.ARGB32, false);
			tex.LoadImage(buffer);
			tex.wrapMode = TextureWrapMode.Clamp;
			tex.filterMode = FilterMode.Point;
			return tex;
		}
		return null;
	}

	private void saveImage(Texture2D tex) {
		byte[] pngBuffer = tex.EncodeToPNG();
		FileStream f = File.Open(banner.getSavePath() + "/" + CACHE_IMAGE_FILE, FileMode.Create);
		f.Write(pngBuffer, 0, pngBuffer.Length);
		f.Close();
	}

	/// <summary>
	/// The format is a 32-bit count followed by that many key and value string pairs, as written by
	/// saveConfig. A missing file gives an empty dictionary, which fails checkConfig.
	/// </summary>
	private Dictionary<string, string> loadConfig() {
		Dictionary<string, string> cfg = new Dictionary<string, string>();
		if (File.Exists(banner.getSavePath() + "/" + CACHE_CONFIG_FILE) == true) {
			FileStream f = Utils.openFile(banner.getSavePath() + "/" + CACHE_CONFIG_FILE);
			BinaryReader r = new BinaryReader(f);
			int n = r.ReadInt32();
			for (int i = 0; i < n; ++i) {
				cfg.Add(r.ReadString(), r.ReadString());
			}
			f.Close();
		}
		return cfg;
	}

	private void saveConfig(Dictionary<string, string> cfg) {
		FileStream f = File.Open(banner.getSavePath() + "/" + CACHE_CONFIG_FILE, FileMode.Create);
		BinaryWriter w = new BinaryWriter(f);
		w.Write(cfg.Count);
		foreach (KeyValuePair<string, string> kvp in cfg) {
			w.Write(kvp.Key);
			w.Write(kvp.Value);
		}
		f.Close();
	}

	/// <summary>
	/// Writes the integer 1 and then lastShowTime in ticks; load() skips that integer and reads the
	/// ticks.
	/// </summary>
	private void save() {
		FileStream f = File.Open(banner.getSavePath() + "/" + BANNER_DATA_FILE, FileMode.Create);
		BinaryWriter w = new BinaryWriter(f);
		w.Write(1);
		w.Write(lastShowTime.Ticks);
		f.Close();
	}

	private void load() {
		if (File.Exists(banner.getSavePath() + "/" + BANNER_DATA_FILE) == true) {
			FileStream f = Utils.openFile(banner.getSavePath() + "/" + BANNER_DATA_FILE);
			BinaryReader r = new BinaryReader(f);
			r.ReadInt32();
			lastShowTime = new DateTime(r.ReadInt64());
			f.Close();
		}
	}
}
