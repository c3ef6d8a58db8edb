/*
 * Plays a tower-defense level automatically, either by scoring the grid or by replaying a log, and
 * is driven from editor GUI buttons. While the AI is on and replay is off, process calls action
 * every 0.1 s. action clears the score grids and runs check_ways2, which scores each buildable hex
 * by placing a probe tower there and summing creep-path weights near the standing towers. It then
 * labels the hexes, picks the top hex with find_best_way, and in mode 0 builds there on the next
 * tick and may upgrade towers. readLog loads log.txt and switches action to carrying out the
 * build, upgrade, sell, wave-start and time-scale records stored per whole unit of level time.
 * sandboxProcess runs a serialized copy of the level to its end and returns the lives left, which
 * calcWave uses to test a wave typed into the text fields.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
 
public class CMrBot: CRelator {
    /// <summary>
    /// One replay slot; action is 1 build, 2 upgrade, 3 sell, 4 begin wave, 5 time scale, and 0
    /// means no action.
    /// </summary>
    struct SReplayRecord {
        /// <summary>
        /// x and y are the hex column and row for build, upgrade and sell records; they index the
        /// same [column,row] grids as map.
        /// </summary>
        public int x;
        public int y;
        public int action;
        /// <summary>
        /// kind holds the tower kind for a build record or the speed text for a time-scale record,
        /// with the leading space it had in the log line.
        /// </summary>
        public string kind;
    };
	
    /// <summary>
    /// Highest getPoint score found by find_best_point; upgrade_and_sell upgrades only towers
    /// scoring above best_point/1.1, so with best_point 11 a tower needs more than 10.
    /// </summary>
    private float best_point;
    /// <summary>
    /// Highest map_way value accepted by find_best_way; action builds only when it is above 0, and
    /// because find_best_way needs a strictly larger value, action resets it to 0 before each scan.
    /// </summary>
    private float best_way;
    private float best_free;
    /// <summary>
    /// Seconds between action calls while the AI is on.
    /// </summary>
    private const float WAIT_TIME = 0.1f;
    
    /// <summary>
    /// Replay table indexed by whole level time; readLog fills it and action reads the slot for the
    /// current moment, so a logged moment must stay below 10000.
    /// </summary>
    SReplayRecord[] time_log = new SReplayRecord[10000];    
    /// <summary>
    /// Path weight per hex, indexed [column,row] and added to by addPoint; check_ways2 and ways_rec
    /// zero it again for every candidate cell.
    /// </summary>
    private float[,] map = new float[15,8];
    /// <summary>
    /// Score per candidate hex; scans store at least 1 per cell, so unbuildable cells show 1 rather
    /// than 0.
    /// </summary>
    private float[,] map_way = new float[15,8];
    /// <summary>
    /// Length of the run of same-column, one-row steps ending at each path hex, filled by
    /// check_lines.
    /// </summary>
    private float[,] map_line = new float[15,8];
    private CStaticText[,] h_text = new CStaticText[15,8];
    CStaticText t0;
    /// <summary>
    /// The scans cover 14 columns by 7 rows and skip row l_y-1 in odd columns; getPoint reads up to
    /// column 14 and row 7, which the 15x8 arrays still hold.
    /// </summary>
    int l_x = 14;
    int l_y = 7;
    /// <summary>
    /// Hex chosen by the last scan; action builds there at the start of the next tick, and
    /// upgrade_and_sell skips any tower standing on it.
    /// </summary>
    int bestX;
    int bestY;
    /// <summary>
    /// Wave settings parsed from the text fields below by calcWave; "first" feeds subwave 0 of wave
    /// 0 and "second" feeds subwave 1.
    /// </summary>
    int firstCount;
    float firstCreepTime;
    float firstPause;
    int secondCount;
    float secondCreepTime;
    float secondPause;
    /// <summary>
    /// Editable defaults; the creep text fields accept "simple", "fast", "heavy" or "direct", and
    /// any other text leaves that subwave's creep type as it was.
    /// </summary>
    String firstCountText="10";
    String firstCreepTimeText="1.0";
    String firstPauseText="0";
    String firstCreepText="direct";
    String secondCountText="0";
    String secondCreepTimeText="1.0";
    String secondPauseText="10";
    String secondCreepText="heavy";
	/// <summary>
	/// 0 lets action build and upgrade; any other value only scans and labels the grid.
	/// </summary>
	public int mode;
    
    /// <summary>
    /// Timing kept by ways_rec: the start time is taken on iteration 0 and the elapsed time on
    /// iteration 2.
    /// </summary>
    float recStartTime;
    float recTime;
    bool replay;
    /// <summary>
    /// curMoment is the truncated level time of the current tick; lastMoment is the moment whose
    /// one-shot records have already run.
    /// </summary>
    public int curMoment;
    public int lastMoment;

    /// <summary>
    /// enabled is flipped by the AI button; leftTime counts down to the next action call.
    /// </summary>
    private bool enabled;
    private float leftTime;
    private CLevel level;
    /// <summary>
    /// Starts outside replay mode; nothing runs until the AI button sets enabled.
    /// </summary>
    public CMrBot(CLevel _level) {
        level = _level;
        replay=false;
    }
    /// <summary>
    /// Draws controls only when the scene has an editor; the first-subwave fields sit at width-120
    /// and the second at width-220, 270 to 360 pixels above the bottom, and each button acts in the
    /// same GUI pass that reports the click.
    /// </summary>
    public override void onGui(){
        if( level.getScene().getEditor()!=null ){
            firstCountText = UnityEngine.GUI.TextField( new Rect( Render.getWidth()-120, Render.getHeight()-270, 100, 20), firstCountText );
            firstCreepTimeText = UnityEngine.GUI.TextField( new Rect( Render.getWidth()-120, Render.getHeight()-300, 100, 20), firstCreepTimeText );
            firstPauseText = UnityEngine.GUI.TextField( new Rect( Render.getWidth()-120, Render.getHeight()-330, 100, 20), firstPauseText );
            firstCreepText = UnityEngine.GUI.TextField( new Rect( Render.getWidth()-120, Render.getHeight()-360, 100, 20), firstCreepText );
            secondCountText = UnityEngine.GUI.TextField( new Rect( Render.getWidth()-220, Render.getHeight()-270, 100, 20), secondCountText );
            secondCreepTimeText = UnityEngine.GUI.TextField( new Rect( Render.getWidth()-220, Render.getHeight()-300, 100, 20), secondCreepTimeText );
            secondPauseText = UnityEngine.GUI.TextField( new Rect( Render.getWidth()-220, Render.getHeight()-330, 100, 20), secondPauseText );
            secondCreepText = UnityEngine.GUI.TextField( new Rect( Render.getWidth()-220, Render.getHeight()-360, 100, 20), secondCreepText );
            if( UnityEngine.GUI.Button( new Rect( Render.getWidth()-120, Render.getHeight()-180, 100, 50 ), enabled ? "AI On" : "AI Off" ) ){
                enabled = !enabled;
            }

            if( UnityEngine.GUI.Button( new Rect( Render.getWidth()-120, Render.getHeight()-120, 100, 50), "Refresh" ) ){
                level.getScene().refreshLevel();
            }

            if( UnityEngine.GUI.Button( new Rect( Render.getWidth()-120, Render.getHeight()-60, 100, 50), "Return" ) ){
                level.getScene().getMgr().switchScene( typeof(CSelectScene) );
            }
            if( UnityEngine.GUI.Button( new Rect( Render.getWidth()-120, Render.getHeight()-210, 100, 25), "Log load" ) ){
                readLog();
            }
            if( UnityEngine.GUI.Button( new Rect( Render.getWidth()-120, Render.getHeight()-245, 100, 25), "Calc Wave" ) ){
                calcWave();
            }

        }
    }
    /// <summary>
    /// Each call subtracts the frame time; when the countdown reaches zero it restarts at 0.1 s
    /// without carrying the overshoot, so at 60 fps action runs about every six or seven frames.
    /// </summary>
    public void process(){
        if( !enabled ){
            return;
        }
        leftTime -= Time.deltaTime;
        if( leftTime <= 0 ){
            leftTime = WAIT_TIME;
            action();
        }
    }
    /// <summary>
    /// Parses log.txt lines of the form name; moment; verb; args split on ';' and keeps only lines
    /// whose first field equals the level name. Every later field keeps its leading space, which is
    /// why verbs are compared as " build". For example, " 12", " build", " active_tower", " 3,4"
    /// stores action 1, kind " active_tower" and x 3, y 4 in slot 12, because the number parsers
    /// accept leading spaces.
    /// </summary>
    public void readLog(){
      System.IO.StreamReader sr = null;
      try{
        // Replay is switched on before the file is opened, so it stays on when reading fails and
        // action then works from the table as it stands.
        replay=true;
        // -1 lets a record at moment 0 count as not yet run.
        lastMoment=-1;
        sr = new System.IO.StreamReader ("log.txt", false); 
            
        string line=string.Empty;
        string[] s_rec, coords;
        int moment=0;
        MonoBehaviour.print( "Read begin \n");
        while (!sr.EndOfStream) {
            line= sr.ReadLine();
            if( line.Length>0 )
            {
            s_rec=line.Split(';');
            if( s_rec[0]==level.getName()){
                // A " pauseoff" line, or a line with only the name, keeps the previous moment, so
                // any record on it lands in the same slot as the line before.
                if( s_rec.Length>1 && s_rec[1]!=" pauseoff" )
                        moment= (int)System.Convert.ToDouble( s_rec[1] ); 
                // A later line for the same moment overwrites action, and fields its verb does not
                // write keep their earlier values.
                if( s_rec.Length>2 ){
                    if( s_rec[2]==" build" ){
                        time_log[moment].action=1;
                        time_log[moment].kind=s_rec[3];
                        coords=s_rec[4].Split(',');
                        time_log[moment].x=System.Convert.ToInt16(coords[0]);
                        time_log[moment].y=System.Convert.ToInt16(coords[1]);
                    }
                    if( s_rec[2]==" upgrade" ){
                        time_log[moment].action=2;
                        coords=s_rec[3].Split(',');
                        time_log[moment].x=System.Convert.ToInt16(coords[0]);
                        time_log[moment].y=System.Convert.ToInt16(coords[1]);
                    }
                    if( s_rec[2]==" sell" ){
                        time_log[moment].action=3;
                        coords=s_rec[3].Split(',');
                        time_log[moment].x=System.Convert.ToInt16(coords[0]);
                        time_log[moment].y=System.Convert.ToInt16(coords[1]);
                    }
                    if( s_rec[2]==" beginwave" ){
                        time_log[moment].action=4;
                    }
                    if( s_rec[2]==" timescale" ){
                        time_log[moment].action=5;
                        time_log[moment].kind=s_rec[3];
                    }
  
                    // Prints each stored record with its moment.
                    MonoBehaviour.print( moment.ToString()+" "+s_rec[1] +"_"+s_rec[2]+"_"+( s_rec.Length>3 ? s_rec[3] : "" )+"\n");
                }
            }
            }
        }
       }catch( Exception e ){
            // Any parse or index error ends the whole read here, so records after the bad line are
            // not loaded.
            MonoBehaviour.print( " log.txt not read: "+e.Message+"\n" );
       }finally{
            if( sr!=null )
                sr.Close();
       };
    }
	
	/// <summary>
	/// Runs the level's own data with the default 1/30 s frame time.
	/// </summary>
	public int sandboxProcess(){
        return sandboxProcess( 1/30f, level.getData() );
    }
	
    public int sandboxProcess( CLevelData levelData ){
        return sandboxProcess( 1/30f, levelData );
    }

    /// <summary>
    /// Wraps one wave into fresh level data that copies this level's start gold and lives, so only
    /// that wave is played.
    /// </summary>
    public int sandboxProcess( float frameTime, CWaveData wave ){
        CLevelData levelData = new CLevelData();
        levelData.startGold = level.getData().startGold;
        levelData.startLifes = level.getData().startLifes;
        levelData.waves = new CWaveData[1];
        levelData.waves[0] = wave;
        return sandboxProcess( frameTime, levelData );
    }
    /// <summary>
    /// Sound, the manual timer and the collector are switched off and back on around the run. The
    /// level is saved to memory and rebuilt as a copy that gets levelData. The copy is stepped
    /// until it stops playing, and its remaining lives are returned; only the copy is advanced.
    /// </summary>
    public int sandboxProcess( float frameTime, CLevelData levelData ){
        if( levelData == null ){
            throw new Exception( "level data is null" );
        }
        Fwk.getSndMgr().setEnabled(false);
        Timer.enableManual( frameTime );
        level.getGame().getCollector().disable();
        MemoryStream outStream = new MemoryStream();
        level.saveToStream( outStream, true );
        // Rewinds so the CLevel constructor reads the saved level from its first byte.
        outStream.Position = 0;
        CLevel copy = new CLevel( level.getScene(), level.getName(), outStream );
        copy.setData( levelData );
        outStream.Close();
        // There is no frame limit; the loop ends only when the copy's isPlaying returns false.
        while( copy.isPlaying() ){
            copy.process( false );
        }
        copy.release();
        copy.getGame().getCollector().enable();
        Timer.disableManual();
        Fwk.getSndMgr().setEnabled(true);
        return copy.getLifes();
    }
    /// <summary>
    /// Adds k to the weight of one hex; x must be 0–14 and y 0–7.
    /// </summary>
    public void addPoint(int x, int y, float k)
    {
      map[x,y]+=k;
    }
    /// <summary>
    /// Sums map over every scanned cell whose centre lies less than 1.5 getDist units from (x,y),
    /// the cell itself included, and prints the coordinates on each call.
    /// </summary>
    public float getPoint2(int x, int y)
    {
      float sum=0;
      SHex h1,h2;
      h1.x=x;
      h1.y=y;
      MonoBehaviour.print("S "+x.ToString()+","+y.ToString() );
        for( int i=0; i<l_x; i++)
          for( int j=0; j<l_y; j++){ 
            h2.x=i; h2.y=j;
            if( i%2==1 && j==l_y-1 )
                continue; 
            float dist = getDist( h1, h2 );
      
	  if( dist < 1.5f )
        sum+=map[i,j];
          }
      return sum;
    }  
    /// <summary>
    /// Sums the six neighbours of (x,y), not the cell itself, using column parity: even columns
    /// take their diagonals from row y-1 and odd columns from row y+1. For example, (2,3) sums
    /// (2,2), (1,3), (2,4), (3,3), (1,2) and (3,2). Bounds checks drop neighbours off the left, top
    /// and bottom edges.
    /// </summary>
    public float getPoint(int x, int y)
    {
      float sum=0;
      if( y > 0 )
        sum+=map[x,y-1];
      if( x > 0 )
        sum+=map[x-1,y];
      if( y < l_y-(x%2) )
        sum+=map[x,y+1];
      if( x < l_x )
        sum+=map[x+1,y];
        
      if( (x%2)==0 ){
        if( x>0 && y > 0 )
            sum+=map[x-1,y-1];
        if( x<l_x && y > 0 )
            sum+=map[x+1,y-1];
      }
      else
      {
        if( x>0 && y < l_y-1 )
            sum+=map[x-1,y+1];
        if( x<l_x && y < l_y-1 )
            sum+=map[x+1,y+1];
      }
      return sum;
    }
    /// <summary>
    /// World distance between the two hex centres divided by getHexLength; the 1.5 cut-offs and the
    /// tower-radius test in calc_dpm compare against this ratio.
    /// </summary>
    public float getDist(SHex h1,SHex h2)
    {
        return ( level.getGrid().fromHex(h1) - level.getGrid().fromHex(h2) ).magnitude / 
                   level.getGrid().getHexLength();
    } 

    /// <summary>
    /// Walks every tower and upgrades at most one per call, and only if best_point is above 0, the
    /// tower's neighbour score is above best_point/1.1, it is upgradable and there is gold for it.
    /// </summary>
    void upgrade_and_sell(){
      int upgrades=0;
      int sales=0;
      CTower tw; 
      foreach( IParty p in level.getPartys( E_PARTY.TOWER ) ){
          tw = (CTower)p;
          if( tw.isUpgradable() 
              && getPoint(tw.getHexX(),tw.getHexY()) > best_point/1.1f && best_point > 0
              && level.isHaveGold( tw.getUpgradeGold() ))
           { 
              // Before the first wave upgrades is set past the limit, so nothing is upgraded then.
              if( level.getWavesMgr().getCurWave() < 1 )
                        upgrades=10;
              // The tower at (bestX,bestY) is not upgraded here.
              if( tw.getHexX() != bestX || tw.getHexY() != bestY )
              if( upgrades<1 ){
                level.changeGold( -tw.getUpgradeGold() );
                tw.upgrade();
                upgrades++;
              }
           }
          sales=10;
          if( getPoint(tw.getHexX(),tw.getHexY()) == 0 && best_point > 0 && sales<5 )
             if( !tw.isReleased() ){
                tw.sell();
                sales++;
             }
      }
    }
    /// <summary>
    /// Scans from the highest column and row downward and keeps a cell only if its map_way is
    /// strictly higher and a probe tower could be built there. Ties go to the first cell found, so
    /// if (10,3) and (4,5) both score 7, (10,3) wins. A fresh probe is made and released for each
    /// cell.
    /// </summary>
    void find_best_way(){
	  for( int i=l_x-1; i>-1; i--)
      for( int j=l_y-1; j>-1; j--){ 
            if( i%2==1 && j==l_y-1 )
                continue;    
		CQueueActiveTower waytower = new CQueueActiveTower(level, "active_tower");
		    SHex hex;
            hex.x = i;
            hex.y = j;
              if( map_way[i,j] > best_way && level.isCanBuild( hex, waytower ) )
              {
                     best_way = map_way[i,j];
                     bestX=i;
                     bestY=j;
              }
              waytower.release();
          }
          MonoBehaviour.print("bw="+best_way.ToString()+" "+bestX.ToString()+","+
                        bestY.ToString());
   }
    /// <summary>
    /// Writes getPoint for buildable cells, and 0 for the others, to lg.txt with one text line per
    /// column. It tracks the largest buildable score into best_point, bestX and bestY and ends the
    /// file with "=score XxY".
    /// </summary>
    void find_best_point(){
      SHex hex ;
    System.IO.StreamWriter writer = new System.IO.StreamWriter ("lg.txt", false);
	  for( int i=0; i<l_x; i++)
      for( int j=0; j<l_y; j++){ 
        hex.x = i;
         hex.y = j;
		CQueueActiveTower waytower = new CQueueActiveTower(level, "active_tower");
        if( j == 0 )
            writer.WriteLine();
         if( level.isCanBuild( hex, waytower ) )
          writer.Write( getPoint(i,j) + " " );
         else
          writer.Write( 0 + " " );
              if( getPoint(i,j) > best_point && level.isCanBuild( hex, waytower ) )
              {
                     best_point = getPoint(i,j);
                     bestX=i;
                     bestY=j;
              }
              waytower.release();
          }
        writer.WriteLine();
        writer.Write( "="+best_point+" "+bestX+"x"+bestY );
        writer.Close();	  
    }
    /// <summary>
    /// Creates each cell's label once and then reuses it, setting its text to map_way and placing
    /// it at the hex centre in screen coordinates on every call.
    /// </summary>
    void set_hex_text(){
      for( int i=0; i<l_x; i++)
        for( int j=0; j<l_y; j++){ 
            if( i%2==1 && j==l_y-1 )
                continue;  
            SHex hex;
            hex.x = i;
            hex.y = j;
            if( h_text[i,j]==null ){
                h_text[i,j] = new CStaticText( level.getScene().getFont1() );
            }
            h_text[i,j].setText( map_way[i,j].ToString() );
            h_text[i,j].setPosite2( MainCamera.toScreenCoords(
                    level.getPlainGraphics(), level.getGrid().fromHex( hex ) ) );
        }
    }
    /// <summary>
    /// For each buildable cell, places a probe tower there, then sums getPoint along the path from
    /// the first subwave's start to the cup for every wave from the current one on. map is not
    /// cleared here, so the scores come from whatever map holds; each cell stores at least 1.
    /// </summary>
    void check_ways(){
      SHex hex, hex2;
      System.IO.StreamWriter writer = new System.IO.StreamWriter ("way.txt", false);
      for( int i=0; i<l_x; i++){
        for( int j=0; j<l_y; j++){
            if( i%2==1 && j==l_y-1 )
                continue;  
            hex2.x = i;
            hex2.y = j;
            if( j == 0 )
                writer.WriteLine();
	    CQueueActiveTower waytower = new CQueueActiveTower(level, "active_tower");
        float ways_sum = 0;
	    if( level.isCanBuild( hex2, waytower ) )
        {
            waytower.setPosite2( level.getGrid().fromHex( hex2 ) );
            // The probe is activated before calcPath, so each path is found with the probe
            // standing on the candidate cell.
            waytower.activate();
        for( int wavecount=0; wavecount<level.getData().waves.Length; wavecount++)
         if( level.getWavesMgr().getCurWave() <= wavecount ){
            hex = level.getData().waves[wavecount].subWaves[0].startHex;
            LinkedList<SHex> esPath = new LinkedList<SHex>();
            if( level.getGraph().calcPath( hex, level.getCupHex(), esPath, E_SEARCH.DEFAULT) ){
                foreach( SHex cesHex in esPath ){ 
					    ways_sum += getPoint(cesHex.x,cesHex.y);
                }
            }
         }
        }
	    waytower.release();
        if( ways_sum < 1 )
           ways_sum=1;
        map_way[i,j]=ways_sum;
        writer.Write(map_way[i,j]+" ");
      }
	  }
      writer.WriteLine();
      writer.Write( "="+best_point+" "+bestX+"x"+bestY );
      writer.Close();    
    }
    /// <summary>
    /// For each buildable cell it clears map, places a probe tower and traces the current wave's
    /// path to the cup. Path hexes get weights 2.0, 1.9, 1.8 … down to 1.1 from the tenth hex on.
    /// The cell's score is then, over every live tower, getPoint at the tower plus map within 1.5
    /// of it, with a floor of 1. Results are also written to way.txt, one line per column.
    /// </summary>
    void check_ways2(){
      SHex hex, hex2;
      System.IO.StreamWriter writer = new System.IO.StreamWriter ("way.txt", false);     
      for( int i=0; i<l_x; i++){
        for( int j=0; j<l_y; j++){
            if( i%2==1 && j==l_y-1 )
                continue;  
            // map must start at zero for each candidate, since the probe can change the path.
            for(int i1=0;i1<l_x;i1++)
                for(int j1=0;j1<l_y;j1++)
                    map[i1,j1]=0f;
            hex2.x = i;
            hex2.y = j;
            if( j == 0 )
                writer.WriteLine();
            CQueueActiveTower waytower = new CQueueActiveTower(level, "active_tower");
            float ways_sum=0f;
	    if( level.isCanBuild( hex2, waytower ) )
        {
            waytower.setPosite2( level.getGrid().fromHex( hex2 ) );
            waytower.activate();
		    int wavenm=0;
		    // A negative current wave falls back to wave 0.
		    if( level.getWavesMgr().getCurWave() >=0 ){
			    wavenm = level.getWavesMgr().getCurWave();
		    }
            hex = level.getData().waves[wavenm].subWaves[0].startHex;           
			    LinkedList<SHex> esPath = new LinkedList<SHex>();
                if( level.getGraph().calcPath( hex, level.getCupHex(), esPath, E_SEARCH.DEFAULT) ){
					// ps starts at 10 and falls by 1 to a floor of 1, so the weight (10+ps)/10
					// goes from 2.0 to 1.1 in ten steps and then stays at 1.1.
					float ps=10f;
                    foreach( SHex cesHex in esPath ){ 
                                addPoint(cesHex.x,cesHex.y, (10+ps)/10 );
								if( ps > 1 )
									ps-=1;
                    }
                }
			 ways_sum=0f;
			 CTower tw; 
			 foreach( IParty p in level.getPartys( E_PARTY.TOWER ) ){
                tw = (CTower)p;
				if( tw.isReleased() == false ){
            ways_sum += getPoint(tw.getHexX(),tw.getHexY());
			for( int i1=0; i1<l_x; i1++){
            for( int j1=0; j1<l_y; j1++){
            if( i1%2==1 && j1==l_y-1 )
                continue;
            SHex towerHex, gridHex;
            gridHex.x = i1;
            gridHex.y = j1;
			towerHex.x = tw.getHexX();
			towerHex.y = tw.getHexY();
			if( getDist(towerHex,gridHex) < 1.5f )
				ways_sum+=map[i1,j1];
			}
			}
				}
			}
        }    
             waytower.release();
        if( ways_sum < 1 )
           ways_sum=1;
        map_way[i,j]=ways_sum;
        writer.Write(map_way[i,j]+" ");
      }
	  }
      writer.Close();
    }
    /// <summary>
    /// Prints the start and cup hex of every wave and counts the path steps for waves not yet
    /// passed; best_way takes that count only for wave index getCurWave()-1.
    /// </summary>
    void check_waves(){
        int wavecount = 0;
        float wlastway = 0;
        for( wavecount=0; wavecount<level.getData().waves.Length; wavecount++){
            SHex hex = level.getData().waves[wavecount].subWaves[0].startHex;
            MonoBehaviour.print( "N= "+wavecount.ToString()+" "+"from "+hex.ToString()+ " to "+level.getCupHex().ToString()  );
            if( level.getWavesMgr().getCurWave() <= wavecount ){
                wlastway=0.25f;
                if( wavecount==level.getWavesMgr().getCurWave()-1 )
                        wlastway=1;
                LinkedList<SHex> esPath = new LinkedList<SHex>();
                string sf = string.Empty;
                if( level.getGraph().calcPath( hex, level.getCupHex(), esPath, E_SEARCH.DEFAULT ) ){
                    int s=0;
                    foreach( SHex cesHex in esPath ){ s++;}
                    if( s < 1 ) s=1;
                    if( wlastway==1 )
                        best_way=s;
                    sf+="\n";
                }
                MonoBehaviour.print( sf );
            }
        }
        MonoBehaviour.print( "WN="+wavecount.ToString()+"\n" );
    }
    /// <summary>
    /// Walks each pending wave's path and counts consecutive steps that keep the column and move
    /// one row, storing the running count in map_line. For example, (3,1),(3,2),(3,3),(4,3) gives
    /// map_line[3,2]=1 and [3,3]=2, and the step to (4,3) resets the count.
    /// </summary>
    void check_lines(){
        int wavecount = 0;
        float wlastway = 0;
        for( wavecount=0; wavecount<level.getData().waves.Length; wavecount++){
            SHex hex = level.getData().waves[wavecount].subWaves[0].startHex;
            MonoBehaviour.print( "N= "+wavecount.ToString()+" "+"from "+hex.ToString()+ " to "+level.getCupHex().ToString()  );
            if( level.getWavesMgr().getCurWave() <= wavecount ){
                wlastway=0f;
                if( wavecount==level.getWavesMgr().getCurWave()-1 )
                        wlastway=1;
                LinkedList<SHex> esPath = new LinkedList<SHex>();
                string sf = string.Empty;
                if( level.getGraph().calcPath( hex, level.getCupHex(), esPath, E_SEARCH.DEFAULT ) ){
                    int s=0;
                    if( wlastway==1 )
                        best_way=s;
                    //old hex
                            SHex oldHex;
                            // oldHex starts as the first path hex, so the first comparison has a
                            // row difference of 0 and sets the count to 0.
                            LinkedListNode<SHex> esEntry = esPath.First;
                            oldHex.x=esEntry.Value.x;
                            oldHex.y=esEntry.Value.y;
                            int cn=0;
                    foreach( SHex cesHex in esPath ){ 
                            sf+=cesHex.ToString()+"; ";
                        if( cesHex.x==oldHex.x && Mathf.Abs(cesHex.y-oldHex.y)==1 ){
                               cn++;
                               map_line[cesHex.x,cesHex.y]=cn;
                        }else
                            cn=0;
                        
                        oldHex.x=cesHex.x;
                        oldHex.y=cesHex.y;
                    }
                    sf+="\n";
                }
                MonoBehaviour.print( sf );
            }
        }
        MonoBehaviour.print( "WN="+wavecount.ToString()+"\n" );
    }
	/// <summary>
	/// Scores cells like check_ways2, but adds the weighted paths of all waves from the current one
	/// into map for each candidate. Iteration 0 records the start time, iteration 2 stores the
	/// elapsed time, and every call writes the last stored time to the end of way.txt. It returns
	/// iter+1 for the next call.
	/// </summary>
	int ways_rec(int iter){
      SHex hex, hex2;
      System.IO.StreamWriter writer = new System.IO.StreamWriter ("way.txt", false);
	  if( iter==0 )
			recStartTime = Time.time;
      for( int i=0; i<l_x; i++){
        for( int j=0; j<l_y; j++){
            if( i%2==1 && j==l_y-1 )
                continue;  
            for(int i1=0;i1<l_x;i1++)
                for(int j1=0;j1<l_y;j1++)
                    map[i1,j1]=0f;
            hex2.x = i;
            hex2.y = j;
            if( j == 0 )
                writer.WriteLine();
            CQueueActiveTower waytower = new CQueueActiveTower(level, "active_tower");
            float ways_sum=0f;
	    if( level.isCanBuild( hex2, waytower ) )
        {
            waytower.setPosite2( level.getGrid().fromHex( hex2 ) );
            waytower.activate();
        for( int wavecount=0; wavecount<level.getData().waves.Length; wavecount++)
         if( level.getWavesMgr().getCurWave() <= wavecount ){
            hex = level.getData().waves[wavecount].subWaves[0].startHex;
            LinkedList<SHex> esPath = new LinkedList<SHex>();
                if( level.getGraph().calcPath( hex, level.getCupHex(), esPath, E_SEARCH.DEFAULT) ){
					float ps=10f;
                    foreach( SHex cesHex in esPath ){ 
                                addPoint(cesHex.x,cesHex.y, (10+ps)/10 );
								if( ps > 1 )
									ps-=1;
                    }
            }
         }
			 ways_sum=0f;
			 CTower tw; 
			 foreach( IParty p in level.getPartys( E_PARTY.TOWER ) ){
                tw = (CTower)p;
				if( tw.isReleased() == false ){
            ways_sum += getPoint(tw.getHexX(),tw.getHexY());
			for( int i1=0; i1<l_x; i1++){
            for( int j1=0; j1<l_y; j1++){
            if( i1%2==1 && j1==l_y-1 )
                continue;
            SHex towerHex, gridHex;
            gridHex.x = i1;
            gridHex.y = j1;
			towerHex.x = tw.getHexX();
			towerHex.y = tw.getHexY();
			if( getDist(towerHex,gridHex) < 1.5f )
				ways_sum+=map[i1,j1];
			}
			}
				}
			}
        }
	    waytower.release();
        if( ways_sum < 1 )
           ways_sum=1;
        map_way[i,j]=ways_sum;
        writer.Write(map_way[i,j]+" ");
      }
	  }
	  if( iter==2 ){
			recTime = Time.time-recStartTime;
          writer.WriteLine();
          }
      writer.WriteLine(recTime.ToString());
	  writer.Close();
	  return iter+1;
    }
	/// <summary>
	/// Adds 1 to map for each hex on wave 0's path, on top of what map already holds. It then sums,
	/// for each live tower, map over the cells whose getDist is below the tower's getRadius, and
	/// prints and returns the total. Starting from an empty map, two towers each covering three
	/// path hexes give 6.
	/// </summary>
	float calc_dpm(){
      SHex hex;
	    int wavecount=0;
      float ways_sum=0f;
      hex = level.getData().waves[wavecount].subWaves[0].startHex;
            MonoBehaviour.print( "N= "+wavecount.ToString()+" "+"from "+hex.ToString()+ " to "+level.getCupHex().ToString()  );
            LinkedList<SHex> esPath = new LinkedList<SHex>();
                string sf = string.Empty;
                if( level.getGraph().calcPath( hex, level.getCupHex(), esPath, E_SEARCH.DEFAULT ) ){
                    foreach( SHex cesHex in esPath ){ 
                    addPoint(cesHex.x,cesHex.y,1);
                    }
                    sf+="\n";
                }
                MonoBehaviour.print( sf );
		CTower tw; 
		foreach( IParty p in level.getPartys( E_PARTY.TOWER ) ){
                tw = (CTower)p;
                float tower_sum=0f;
				if( tw.isReleased() == false ){
			for( int i1=0; i1<l_x; i1++){
            for( int j1=0; j1<l_y; j1++){
            if( i1%2==1 && j1==l_y-1 )
                continue;
            SHex towerHex, gridHex;
            gridHex.x = i1;
            gridHex.y = j1;
			towerHex.x = tw.getHexX();
			towerHex.y = tw.getHexY();
			if( getDist(towerHex,gridHex) < tw.getRadius() )
				tower_sum+=map[i1,j1];
			}
			}
            ways_sum += tower_sum;
				}
			}
		MonoBehaviour.print ( "hp="+ways_sum.ToString() );
		return ways_sum;
    }
	/// <summary>
	/// Parses the eight text fields and writes them into subwaves 0 and 1 of wave 0 of the level's
	/// own data, so the changes stay in the level. It then plays only that wave in the sandbox at
	/// 0.03 s per frame and prints the lives left. Text that does not parse throws from the Convert
	/// calls, and wave 0 must have at least two subwaves.
	/// </summary>
	void calcWave()
	{
            firstCount = System.Convert.ToInt32( firstCountText );
            firstCreepTime = (float)System.Convert.ToDouble( firstCreepTimeText );
            firstPause = (float)System.Convert.ToDouble( firstPauseText );
			secondCount = System.Convert.ToInt32( secondCountText );
            secondCreepTime = (float)System.Convert.ToDouble( secondCreepTimeText );
            secondPause = (float)System.Convert.ToDouble( secondPauseText );
    		if( firstCreepText == "simple" ){
                level.getData().waves[0].subWaves[0].creepType = (typeof(CCreep));
                level.getData().waves[0].subWaves[0].creepData = "simple_creep";
        	}else if( firstCreepText == "fast" ){
                    level.getData().waves[0].subWaves[0].creepType = (typeof(CCreep));
                    level.getData().waves[0].subWaves[0].creepData = "fast_creep";
        	}else if( firstCreepText == "heavy" ){
                    level.getData().waves[0].subWaves[0].creepType = (typeof(CCreep));
                    level.getData().waves[0].subWaves[0].creepData = "heavy_creep";
        	}else if( firstCreepText == "direct" ){
                    level.getData().waves[0].subWaves[0].creepType = (typeof(CDirectAccelCreep));
                    level.getData().waves[0].subWaves[0].creepData = "direct_accel_creep";
            }
			if( secondCreepText == "simple" ){
                level.getData().waves[0].subWaves[1].creepType = (typeof(CCreep));
                level.getData().waves[0].subWaves[1].creepData = "simple_creep";
        	}else if( secondCreepText == "fast" ){
                    level.getData().waves[0].subWaves[1].creepType = (typeof(CCreep));
                    level.getData().waves[0].subWaves[1].creepData = "fast_creep";
        	}else if( secondCreepText == "heavy" ){
                    level.getData().waves[0].subWaves[1].creepType = (typeof(CCreep));
                    level.getData().waves[0].subWaves[1].creepData = "heavy_creep";
        	}else if( secondCreepText == "direct" ){
                    level.getData().waves[0].subWaves[1].creepType = (typeof(CDirectAccelCreep));
                    level.getData().waves[0].subWaves[1].creepData = "direct_accel_creep";
            }
            level.getData().waves[0].subWaves[0].count = firstCount;
            level.getData().waves[0].subWaves[0].creepTime = firstCreepTime;
            level.getData().waves[0].subWaves[0].pauseTime = firstPause;
			level.getData().waves[0].subWaves[1].count = secondCount;
            level.getData().waves[0].subWaves[1].creepTime = secondCreepTime;
    		level.getData().waves[0].subWaves[1].pauseTime = secondPause;
			// Both subwaves are made to start from the first subwave's start hex.
			level.getData().waves[0].subWaves[1].startHex = level.getData().waves[0].subWaves[0].startHex;
            int s=sandboxProcess(0.03f,level.getData().waves[0]);
            MonoBehaviour.print( "hp="+s.ToString()+"\n" );
    }
    /// <summary>
    /// Replays a logged build; kind keeps the leading space from the log, and gold is taken only if
    /// the build can go ahead.
    /// </summary>
    private void buildTower(int x, int y, string kind){
          SHex hex;
          hex.x = x;
          hex.y = y;
          MonoBehaviour.print( "T="+curMoment.ToString()+" "+x.ToString()+" "+y.ToString()+"-"+kind+"\n");
          // Only the four kinds below build anything; any other kind does nothing.
          if( kind==" active_tower")
      {
          CQueueActiveTower tower = new CQueueActiveTower(level, "active_tower");
          // The tower object exists before the checks, so it is released when it cannot be paid
          // for or placed.
          if( level.isHaveGold(tower.getGold()) && level.isCanBuild( hex, tower ) ){
              level.changeGold( -tower.getGold() );
              tower.setPosite2( level.getGrid().fromHex( hex ) );
              tower.activate();
          }else
              tower.release();
      }
      if( kind==" splash_tower")
      {
          CSimpleExTower tower = new CSimpleExTower(level, "splash_tower");
          if( level.isHaveGold(tower.getGold()) && level.isCanBuild( hex, tower ) ){
              level.changeGold( -tower.getGold() );
              tower.setPosite2( level.getGrid().fromHex( hex ) );
              tower.activate();
          }else
              tower.release();
      }
      if( kind==" passive_tower")
      {
          CQueuePassiveTower tower = new CQueuePassiveTower(level, "passive_tower");
          if( level.isHaveGold(tower.getGold()) && level.isCanBuild( hex, tower ) ){
              level.changeGold( -tower.getGold() );
              tower.setPosite2( level.getGrid().fromHex( hex ) );
              tower.activate();
          }else
              tower.release();
      }
      if( kind==" kick_tower")
      {
          CKickTower tower = new CKickTower(level, "kick_tower");
          if( level.isHaveGold(tower.getGold()) && level.isCanBuild( hex, tower ) ){
              level.changeGold( -tower.getGold() );
              tower.setPosite2( level.getGrid().fromHex( hex ) );
              tower.activate();
          }else
              tower.release();
      }
    }
    /// <summary>
    /// action() runs every 0.1 s but moments are whole seconds, so the lastMoment check keeps a logged
    /// upgrade from being repeated on every tick of the same second.
    /// </summary>
    private void upgradeTower(int x, int y){
          SHex hex;
          hex.x = x;
          hex.y = y;
	      if( curMoment!=lastMoment ){
              MonoBehaviour.print( "U="+curMoment.ToString()+" "+x.ToString()+" "+y.ToString()+"\n");
              CTower tw; 
              foreach( IParty p in level.getPartys( E_PARTY.TOWER ) ){
                tw = (CTower)p;
                // Every tower on that hex that is upgradable and affordable is upgraded once.
                if( tw.getHex() == hex )
 	            if( tw.isUpgradable() && level.isHaveGold(tw.getUpgradeGold()) )
                {
                        level.changeGold( -tw.getUpgradeGold() );
                        tw.upgrade();
                }
              }
          }
          lastMoment = curMoment;
    }
    private void action(){
        SHex hex;
        hex.x = bestX;
        hex.y = bestY;
        if( t0==null ){
            t0 = new CStaticText( level.getScene().getFont1() );
        }
        if( replay ){
            // Level time is truncated, so 12.7 reads as moment 12; at 0.1 s ticks the same moment
            // comes up on several ticks.
            curMoment=(int)level.getTime();
          if( time_log[curMoment].action > 0 ){
          // Build records have no lastMoment check, so buildTower is called on each tick of that
          // moment and gold and isCanBuild decide each time.
          if( time_log[curMoment].action == 1 ){
              buildTower( time_log[curMoment].x, time_log[curMoment].y, time_log[curMoment].kind );
          }
          if( time_log[curMoment].action == 2 )
          {
              upgradeTower( time_log[curMoment].x, time_log[curMoment].y );
          }
          // Sells every unreleased tower on the logged hex.
          if( time_log[curMoment].action == 3 && curMoment!=lastMoment ){
              foreach( IParty p in level.getPartys( E_PARTY.TOWER ) ){
                CTower tw = (CTower)p;
                if( !tw.isReleased() && tw.getHexX() == time_log[curMoment].x && tw.getHexY() == time_log[curMoment].y )
                    tw.sell();
              }
          }
          if( time_log[curMoment].action == 4 && curMoment!=lastMoment ){
              level.getWavesMgr().shiftTime();
          }
          if( time_log[curMoment].action == 5 && curMoment!=lastMoment ){
              // A kind other than " 1x", " 2x" or " 4x" leaves the scale unchanged, but shiftTime
              // is still called.
              if( time_log[curMoment].kind == " 1x" )
                        level.setScale(1);
              if( time_log[curMoment].kind == " 2x" )
                        level.setScale(2);
              if( time_log[curMoment].kind == " 4x" )
                        level.setScale(4);
                           
                      level.getWavesMgr().shiftTime();
          }
          // Ticks come every 0.1 s: a sell, begin-wave or time-scale record runs once in its second
          // (upgradeTower keeps its own check).
          lastMoment = curMoment;
          }
        } else {
	    // Builds at (bestX,bestY) before the maps are reset, so the spot used here is the one picked on
	    // the previous tick.
	    if( best_way > 0 && mode == 0 ){
          CQueueActiveTower tower = new CQueueActiveTower(level, "active_tower");
          if( level.isHaveGold(tower.getGold()) && level.isCanBuild( hex, tower ) ){
              level.changeGold( -tower.getGold() );
              tower.setPosite2( level.getGrid().fromHex( hex ) );
              tower.activate();
          }else
              tower.release();
	    }
          // Clears only the scanned 14x7 part of the grids.
          for( int i=0; i<l_x; i++)
          for( int j=0; j<l_y; j++){ 
            map[i,j]=0;
            map_way[i,j]=0;
			map_line[i,j]=0;            
          }
          best_point=0; best_way=0;
          MonoBehaviour.print("wave "+level.getWavesMgr().getCurWave().ToString()+" ");
          MonoBehaviour.print("Creeps move\n");
          // Order matters: map_way must be filled before the labels are drawn and before
          // find_best_way picks bestX,bestY.
          check_ways2();
          set_hex_text();
          CQueueActiveTower waytower = new CQueueActiveTower(level, "active_tower");
          find_best_way();
          waytower.release();
          MonoBehaviour.print(best_way.ToString()+" "+bestX.ToString()+","+bestY.ToString());
            // The upgrade check runs after the new scan, so it skips the tower on the newly chosen
            // bestX,bestY.
            if( mode == 0 ){
                upgrade_and_sell();
                
            }
        }
    }
}
