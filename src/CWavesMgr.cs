/*
 * Runs the creep waves listed in the level data. Each process call updates the buses and drops
 * finished ones, then starts the next wave on the first call, once the current wave's waveTime
 * passes, or when no wave is active and no creeps remain. Starting a wave may show a tower intro
 * panel, builds a CWave with one CSubWave per data entry, informs the collector and the level, and
 * creates or reinits a bus for edge start hexes. Every active subwave then waits its pauseTime and
 * spawns a creep every creepTime until its count is spent; shiftTime jumps time forward to the
 * nearest pending subwave start.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class CWavesMgr : CObject {

	/// <summary>
	/// Runtime state of a started wave; index points into data and number counts creeps spawned
	/// across all its subwaves.
	/// </summary>
	private class CWave {
		public float sumTime;
		public int index;
		
		public int number;

		public CSubWave[] subWaves;
	};

	/// <summary>
	/// A subwave moves from BIG_PAUSE to PAUSE between spawns, then to FINISH once its count is
	/// spent.
	/// </summary>
	private enum E_STATE {
		BIG_PAUSE,
		PAUSE,
		FINISH
	}

	private class CSubWave {
		public int index;
		public float sumTime;
		public int countLeft;
		public E_STATE state;
	};

	//////////////////////////

	private LinkedList<CWave> waves;
	private LinkedList<CBus> buses;

	private float sumTime;

	private int curWave;

	private CLevel level;

	private CWaveData[] data;

	public CWavesMgr( CLevel _level, CLevelData levelData ) {
		data = levelData.waves;
		level = _level;
		waves = new LinkedList<CWave>();
		buses = new LinkedList<CBus>();
		// -1 makes the first process call start wave 0 at once.
		curWave = -1;
	}

	public override void release() {
		base.release();

		while (buses.Count > 0) {
			buses.First.Value.release();
			buses.RemoveFirst();
		}
	}

	public void draw() {
		for(LinkedListNode<CBus> busNode = buses.First; busNode != null; busNode = busNode.Next) {
			busNode.Value.draw();
		}
	}

	public void process() {
		LinkedListNode<CBus> busNode = buses.First;
		while(busNode != null) {
			busNode.Value.process();
			if(busNode.Value.isDone()) {
				// Next is saved before the finished bus is released and unlinked.
				LinkedListNode<CBus> next = busNode.Next;

				busNode.Value.release();
				buses.Remove(busNode);
				busNode = next;
			} else {
				busNode = busNode.Next;
			}
		}

		// Once curWave passes the last index no new wave starts, but active waves below keep
		// spawning.
		if(curWave < data.Length) {
			sumTime += Timer.delta;

			// curWave < 0 is tested first so data[curWave] is never read at -1; after that a wave
			// also starts early when the field is cleared.
			if( curWave < 0 || sumTime > data[curWave].waveTime || ((waves.Count == 0) && level.getPartys(E_PARTY.CREEP).Count == 0)) {
				sumTime = 0;
				curWave++;

                if (curWave < data.Length)
                {
                    //уведомление обучения
                    string towerForShow = string.Empty;
                    int numwaveForShow = 0;
                    // The last towerIntros entry matching the current level wins; with none,
                    // towerForShow stays empty and no panel opens.
                    for (int i = 0, imax = DB.towerIntros.Length; i < imax; i++)
                    {
                        if (level.getGame().getStore().getCurLevel() == DB.towerIntros[i].level)
                        {
                            towerForShow = DB.towerIntros[i].name;
                            numwaveForShow = DB.towerIntros[i].wave;
                        }
                    }

                    if (curWave == numwaveForShow && (!string.IsNullOrEmpty(towerForShow)) && !level.getGame().getTutors().isTowerLearned(towerForShow))
                    {
                        level.getGame().getTutors().learnTower(towerForShow);

                        string descr, name;
                        int icon = ((CTowerData)DB.getData(towerForShow)).iconFrame;
                        descr = ((CTowerData)DB.getData(towerForShow)).description;
                        name = ((CTowerData)DB.getData(towerForShow)).name;

                        CSprite small = new CSprite("@x/gui/interface@small.bin", "@x/gui/interface@small.png");
                        small.setFrame(icon);

                        CItemPanel panel = (CItemPanel)level.getScene().addPanel(typeof(CItemPanel));
                        panel.prepare(small, name, descr);
                    }

                    CWave wave = new CWave();
                    wave.index = curWave;
                    wave.sumTime = 0;
                    wave.number = 0;

                    wave.subWaves = new CSubWave[data[curWave].subWaves.Length];
                    for (int i = 0; i < wave.subWaves.Length; i++) {
                        wave.subWaves[i] = new CSubWave();
                        wave.subWaves[i].index = i;
                        wave.subWaves[i].sumTime = 0;
                        wave.subWaves[i].state = E_STATE.BIG_PAUSE;
                        wave.subWaves[i].countLeft = data[curWave].subWaves[i].count;
                    }

                    level.getGame().getCollector().onWaveBegin(data[curWave]);

                    waves.AddLast(wave);

                    for (int i = 0; i < wave.subWaves.Length; ++i) {

                        level.onChangeSubwave(i, data[curWave].subWaves[i].startHex, data[curWave].subWaves[i].pauseTime, data[curWave].subWaves[i].creepType);

                        // Buses serve only start hexes on the first or last row of their column
                        // and at least two columns from either side.
                        if(data[curWave].subWaves[i].startHex.y == level.getGrid().getCountY( data[curWave].subWaves[i].startHex.x ) - 1 || 
                           data[curWave].subWaves[i].startHex.y == 0 ) {
                            if(data[curWave].subWaves[i].startHex.x >= 2 && 
                               data[curWave].subWaves[i].startHex.x < level.getGrid().getCountX() - 2  ) {

                                float min = data[curWave].subWaves[i].pauseTime;
                                // min is the subwave's initial pause and max the span from first
                                // to last spawn: 5 creeps every 2 seconds give 8.
                                float max = (data[curWave].subWaves[i].count - 1) * data[curWave].subWaves[i].creepTime;
                                bool findEqual = false;
                                for(LinkedListNode<CBus> bus = buses.First; bus != null; bus = bus.Next) {
                                    // Only the first reusable bus already aimed at this hex is
                                    // reinitialised; without one, a new bus is added below.
                                    if(bus.Value.getTargetHex() == data[curWave].subWaves[i].startHex && bus.Value.isCanReinit() ) {
                                        float waitTime = bus.Value.getArriveTime();
                                        float doneTime = bus.Value.getLandingTime();

                                        findEqual = true;
                                        if(bus.Value.isWait()) {
                                            float changeTime = Mathf.Min( min, waitTime );

                                            float newWaitTime;
                                            // A waiting bus keeps the earlier wait: with min 3,
                                            // arrive time 5 and landing time 4 it gets reinit(3,
                                            // 6); with min 6 and arrive time 2 it gets reinit(2, 4
                                            // + max).
                                            if(changeTime == min) {
                                                newWaitTime = waitTime + doneTime - min;
                                            } else {
                                                newWaitTime = min + max - waitTime;
                                            }

                                            bus.Value.reinit( changeTime, newWaitTime );
                                        } else {
                                            // A bus already under way gets no wait and the new
                                            // subwave's total time minus its own landing time.
                                            bus.Value.reinit( 0, min + max - bus.Value.getLandingTime() );
                                        }
                                        break;
                                    }
                                }

                                if(!findEqual) {
                                    buses.AddLast( new CBus( level, 
                                                             data[curWave].subWaves[i].startHex, // Хекс начала движения 
                                                             min, // Вермя ожидания в начале волны 
                                                             max // Вермя для обслуживания всех крипов на волне 
                                    ) );
                                }
                            }
                        }
                    }
                }
			}
		}

		LinkedListNode<CWave> node = waves.First;
		while(node != null) {
			bool removed = true;

			for(int i = 0; i < node.Value.subWaves.Length; ++i) {
				CSubWave sub = node.Value.subWaves[i];

				if(sub.state == E_STATE.BIG_PAUSE) {
					sub.sumTime += Timer.delta;

					if(sub.sumTime > data[node.Value.index].subWaves[sub.index].pauseTime) {
						// Starting PAUSE at creepTime makes the first creep spawn on the next tick
						// instead of one creepTime later.
						sub.sumTime = data[node.Value.index].subWaves[sub.index].creepTime;
						sub.state = E_STATE.PAUSE;
					}

					removed = false;
				} else if(sub.state == E_STATE.PAUSE) {
					sub.sumTime += Timer.delta;

					if( sub.sumTime >= data[node.Value.index].subWaves[sub.index].creepTime ) {
						sub.sumTime = 0;
						sub.countLeft--;

						// creepType must have a constructor taking the level and its creep data,
						// or Activator.CreateInstance throws.
						CCreep creep = (CCreep)Activator.CreateInstance( data[node.Value.index].subWaves[sub.index].creepType,
																		 new object[] { level, data[node.Value.index].subWaves[sub.index].creepData });

						creep.setPosite2( level.getGrid().fromHex( data[node.Value.index].subWaves[sub.index].startHex ) );
						creep.setWave( node.Value.index, sub.index, node.Value.number );
						creep.activate();
						creep.restartMove();

                        if(level.getGame().getStore().getCurEpisode() < 2)
                        {
                            // In episodes below 2, replays lower creep HP: 4 replays give 1 - 2 *
                            // 0.05 = 0.9, and the factor never drops under 0.75.
                            float hpKoef = 1f - level.getGame().getStore().getCurLevelData().replays / 2 * 0.05f;
                            if (hpKoef < 0.75f) hpKoef = 0.75f;
                            if (hpKoef < 1)
                            {
                                creep.multiplyMaxHp(hpKoef);
                            }
                        }

						node.Value.number++;

						if(sub.countLeft <= 0) {
							sub.state = E_STATE.FINISH;
						}
					}

					removed = false;
				}
			}

			// A FINISH subwave never clears removed, so the wave is dropped once all its subwaves
			// finish.
			if(removed) {
				LinkedListNode<CWave> next = node.Next;
				waves.Remove( node );
				node = next;
			} else {
				node = node.Next;
			}
		}
	}

	public void shiftTime() {
		// -1 marks no candidate yet; only subwaves still in BIG_PAUSE count, each capped at its
		// wave's waveTime.
		float min = -1;

		for(LinkedListNode<CWave> node = waves.First; node != null; node = node.Next) {
			for(int i = 0; i < node.Value.subWaves.Length; ++i) {
				CSubWave sub = node.Value.subWaves[i];

				if(sub.state == E_STATE.BIG_PAUSE) {
					float leftTime = data[node.Value.index].subWaves[sub.index].pauseTime - sub.sumTime;

					if(leftTime > data[node.Value.index].waveTime) {
						leftTime = data[node.Value.index].waveTime;
					}
					
					if(leftTime < min || min < 0) {
						min = leftTime;
					}
				}
			}
		}

		// With nothing pending or no time left, no shift happens. The level gets the full gap,
		// while buses, the collector and the timers below get it lowered to the smallest bus
		// getShiftTime.
		if(min > 0) {
			level.addShiftTime( min );

			LinkedListNode<CBus> busNode = buses.First;
			while(busNode != null) {
				float newMin = busNode.Value.getShiftTime();
				if(min > newMin) {
					min = newMin;
				}

				busNode = busNode.Next;
			}

			busNode = buses.First;
			while(busNode != null) {
				busNode.Value.shift( min );
				busNode = busNode.Next;
			}

			level.getGame().getCollector().onWaveShift( min );

			sumTime += min;

			for(LinkedListNode<CWave> node = waves.First; node != null; node = node.Next) {
				for(int i = 0; i < node.Value.subWaves.Length; ++i) {
					CSubWave sub = node.Value.subWaves[i];

					if(sub.state == E_STATE.BIG_PAUSE) {
						sub.sumTime += min;
					}
				}
			}
		}
	}

	public bool isEnded() {
		// True once no wave is active and the last wave has started.
		return waves.Count == 0 && curWave >= data.Length - 1;
	}

	public bool isEnded( int waveNum ) {
		// A wave counts as ended once any wave has started and either none is active or a later
		// wave has begun.
		return curWave >= 0 && ( waves.Count == 0 || curWave > waveNum );
	}

	public bool isEnded( int waveNum, int subWaveNum ) {
		if(isEnded( waveNum )) {
			return true;
		}

		for(LinkedListNode<CWave> node = waves.First; node != null; node = node.Next) {
			// A finished subwave stays in its wave until the whole wave is removed, so it is found
			// here.
			if(node.Value.index == waveNum && node.Value.subWaves[subWaveNum].state == E_STATE.FINISH) {
				return true;
			}
		}

		return false;
	}

	public int getCurWave() {
		// curWave is -1 before the first process call and reaches data.Length after the last wave,
		// which is clamped to the last index.
		if( curWave < data.Length ) {
			return curWave;
		}

		return data.Length - 1;
	}

	public int getWavesCount() {
		return data.Length;
	}

	public int getCreepsCount( int wave ) {
		int result = 0;

		for(int i = 0; i < data[wave].subWaves.Length; i++) {
			result += data[wave].subWaves[i].count;
		}

		return result;
	}

	public LinkedList<SHex> getStarts() {
		LinkedList<SHex> starts = new LinkedList<SHex>();

		for(int i = 0; i < data.Length; ++i) {
			for(int j = 0; j < data[i].subWaves.Length; ++j) {
				// Contains uses SHex.Equals, so each start hex appears once, in first-use order.
				if(!starts.Contains( data[i].subWaves[j].startHex )) {
					starts.AddLast( data[i].subWaves[j].startHex );
				}
			}
		}

		return starts;
	}

	public void saveToStream(BinaryWriter bin) {}

	public void loadFromStream(BinaryReader bin, int version) {}
}
