/*
 * Drives a microphone through a listen, record and playback cycle on the attached AudioSource. A
 * caller polls the IsFrom... methods and then calls the matching MStart... method. Listening
 * captures into a looping clip. When one frame's peak reaches a start threshold, recording keeps
 * the samples from half a second earlier. After enough quiet, or near the clip length, playback
 * first moves the wrapped segment to the clip start. Every frame CalAvgVol measures the newest
 * samples, and that level feeds the thresholds, a slowly falling level and a 0–1 talk value shown
 * on an optional tuning panel.
 */
using UnityEngine;
using System;
using DAL;

[RequireComponent(typeof(AudioSource))]
public class GLMicController : MonoBehaviour
{
	public enum StatusEnum{
		NONE		=0,
		LISTEN		=1,
		RECORD		=2,
		PLAY		=3
	}
	/// <summary>
	/// Peak absolute sample value from the last CalAvgVol call; compared against _RecStaThre to
	/// start recording and _RecEndThre to count quiet.
	/// </summary>
	public float							_AvgVol ;				//平均音量
	/// <summary>
	/// Jumps up to a louder peak at once but falls by one unit per second of frame time otherwise;
	/// during playback it feeds _TalkValNormal.
	/// </summary>
	public float							_AvgVol_Dragged;		//拖备
	/// <summary>
	/// Seconds of quiet left before IsFromRecordToPlay reports true; Update resets it to
	/// _AvgVol_DurationStart whenever the peak exceeds _RecEndThre.
	/// </summary>
	public float							_AvgVol_Duration		=1f;	//保持的时间
	public float							_AvgVol_DurationStart	=0.8f;	//开始保持的长度时间
	/// <summary>
	/// _AvgVol_Dragged mapped between the two bounds and clamped to 0–1, e.g. bounds 0 and 0.4 with
	/// a level of 0.1 give 0.25.
	/// </summary>
	public float							_TalkValNormal;			//话音归一化后的值
	public float							_TalkMinBound;			//下边界
	/// <summary>
	/// Reset to _TalkMinBound when recording starts and raised to the loudest peak seen while
	/// recording.
	/// </summary>
	public float							_TalkMaxBound			=0.1f;	//上边界

	public float							_RecEndThre				=0.02f;	//停止录音的门限
	public float							_RecStaThre				=0.05f;	//开始录音的门限
	/// <summary>
	/// Sample rate for Microphone.Start, so it is also the number of samples in one second; half of
	/// it is the half-second pre-roll.
	/// </summary>
	public int								_Mic_Rec_Freq			=10000;
	/// <summary>
	/// Clip length in seconds; with the defaults the clip holds 15 × 10000 = 150000 samples.
	/// </summary>
	public int								_Mic_Max_Rec_Sec		=15;
	public float							_Had_Lis_Secs=0f;		//已经 监听的时间
	public float							_Had_Rec_Secs=0f;		//已经录音时间
	public float							_Had_Ply_Secs=0f;		//已经播放时间

	
	#region 状态对应的功能
	public StatusEnum						_Status					=StatusEnum.NONE;
	private float							m_delay_listen			=0f;	//在启动监听状态的时候，延迟一会儿再开始
	/// <summary>
	/// Sample indexes into the mic clip; the start can be larger than the end when a recording
	/// wraps past the clip end.
	/// </summary>
	private int								m_rec_start_pos			=0;		//录音的起始点
	private int								m_rec_end_pos			=0;		//录音结束pos
	
	/// <summary>
	/// Window of 256 samples read each frame to measure the level.
	/// </summary>
	private float[]							m_dataForCalAvgVol		=new float[256];
	#endregion
	#region 与 Dbg 模式有关的属性
	public bool								_dbgMode				=true;
	private string							m_dbg_log_str			=string.Empty;		//Dbg信息
	private Vector2							m_dbg_gui_scrollPos		=Vector2.zero;		//scrollview的位置
	#endregion
	
	/// <summary>
	/// Fills the buffer with the newest samples: the mixer output while playing, or the mic clip
	/// just behind the write position while listening or recording. It then takes the largest
	/// absolute value. Near the clip start the window shrinks: at write position 100, pos is -156,
	/// so length becomes 100 and the read starts at 0. Because only windows over 100 samples are
	/// scanned, that frame yields 0.
	/// </summary>
	private float CalAvgVol(){
		int					length				=m_dataForCalAvgVol.Length;
		
		switch (_Status ) {
		case StatusEnum.NONE:
			_AvgVol								=0f;
			_AvgVol_Dragged						=0f;
			return _AvgVol;
		case StatusEnum.PLAY:
				GetComponent<AudioSource>().GetOutputData(m_dataForCalAvgVol, 0);
			break ;
		case StatusEnum.LISTEN:
		case StatusEnum.RECORD:
			int					pos=Microphone.GetPosition(null)-m_dataForCalAvgVol.Length;
			if( pos<0){
				length+=pos;
				pos=0;
			}
			
				if (Microphone.devices.Length > 0)
				{
					GetComponent<AudioSource>().clip.GetData(m_dataForCalAvgVol, pos);
				}
			
		break ;
		}
		
		float				maxVal			=0f;		//最大值
		
		if (length>100) {	//由于在后100个数据处采样获取，所以当总长度大于100时才开始
		for(int i=0;i<length;i++){
							if(maxVal<Mathf.Abs(m_dataForCalAvgVol[i]))
								maxVal=Mathf.Abs(m_dataForCalAvgVol[i]);
		}
		}
		
		// When the new peak is lower, the held level falls by deltaTime, e.g. from 0.5 to about
		// 0.484 over a 16 ms frame; the clamp below stops it at zero.
		if (_AvgVol_Dragged > maxVal)
			_AvgVol_Dragged			-= Time.deltaTime;
		else
						_AvgVol_Dragged=maxVal;

		if (_AvgVol_Dragged<0f) {
			_AvgVol_Dragged			=0f;
		}
		
		_AvgVol 						=maxVal;
		return _AvgVol;
	}
	
	
	//停止音频，并且转换成空闲的状态
	public void	MStop(){
		if (_Status!=StatusEnum.NONE) {
			MStartNone();
		}
	}
	
	//启动空闲状态
	public void MStartNone() {
		_Status							=StatusEnum.NONE;
		_AvgVol							=0f;
		
		// The capture is ended and its clip destroyed; any exception from Destroy is swallowed so
		// the state change still completes.
		GetComponent<AudioSource>().Stop();
		Microphone.End (null);
		
		try{
		Destroy(GetComponent<AudioSource>().clip); //清除是只有2秒的录音，为了保证，用try
		}catch(Exception){}
		
		dbg_log("Mic None");
	}
	
	
	//启动监听状态
	public void MStartListen(float delay=0.3f) {
		// Update skips measurement until this delay runs out, 0.3 s by default.
		m_delay_listen				=delay;			//延迟一会儿开始监听
		_Status						=StatusEnum.LISTEN;
		_Had_Lis_Secs				=0f;	
		_AvgVol						=0f;
		
		GetComponent<AudioSource>().Stop();
		if( Microphone.IsRecording(null))
			Microphone.End (null);
		
		try{
		Destroy(GetComponent<AudioSource>().clip);		//消除之前的录音数据，从gc中释放
		}catch(Exception){}
		
		Debug.Log("Microphone.devices:   "+Microphone.devices.Length);
		
		if (Microphone.devices.Length > 0)					//如果有录音设备，响应口才有声音输出
		{
		// A looping capture overwrites the clip from its start after _Mic_Max_Rec_Sec seconds,
		// which is why positions are treated as circular later.
		GetComponent<AudioSource>().clip			=Microphone.Start(null,true,_Mic_Max_Rec_Sec,_Mic_Rec_Freq);
		}
		
		dbg_log("Mic Listen Started");
	}
	
	//启动录音监听状态
	public void MStartRecord() {
		
		_Status						=StatusEnum.RECORD;
		// Starting the upper bound at the lower one lets this recording's loudest peak define the
		// range for _TalkValNormal.
		_TalkMaxBound				=_TalkMinBound;
		_Had_Rec_Secs				=0f;
		_AvgVol						=0f;
		
		_AvgVol_Duration			=_AvgVol_DurationStart;
		
		GetComponent<AudioSource>().Stop();
		
		// Without a running capture, a non-looping one starts and the recording begins at sample
		// 0.
		if (! Microphone.IsRecording(null)) {
			GetComponent<AudioSource>().clip	=Microphone.Start(null,false,_Mic_Max_Rec_Sec,_Mic_Rec_Freq);
			m_rec_start_pos				=0;
			m_rec_end_pos				=0;
		}
		else
		{
			// Otherwise the start moves half a second back: at position 3000 and 10000 Hz it
			// becomes -2000, which the wrap below turns into 150000 - 2000 = 148000. _Had_Rec_Secs
			// counts that pre-roll. Update overwrites the end index on the next frame.
			m_rec_end_pos				=m_rec_start_pos;
			m_rec_start_pos				=Microphone.GetPosition(null)-_Mic_Rec_Freq/2;	//开始的点在0.5秒之前。
			_Had_Rec_Secs				=0.5f;			//已经录音了0.5秒
		}
		
		if(m_rec_start_pos<0)				//当延后录音点在0的位置前面的时候，需要特殊处理。
			m_rec_start_pos				=GetComponent<AudioSource>().clip.samples+ m_rec_start_pos ;
		
		dbg_log("Mic Record Started");
	}
	
	//启动回放状态
	public void MStartPlay() {
		_Status					=StatusEnum.PLAY;
		_AvgVol					=0f;
		_Had_Ply_Secs			=0f;
		
		GetComponent<AudioSource>().Stop();
		GetComponent<AudioSource>().loop		=false;
		GetComponent<AudioSource>().mute		=false;
		
		// The rotation only runs while the mic is recording, and the capture is ended before the
		// clip data is read and rewritten.
		if ( Microphone.IsRecording(null)) {
		Microphone.End (null);
		
		// Wrapped length: start 148000 and end 20000 in a 150000-sample clip give 22000. The first
		// 2000 come from the clip tail and the other 20000 from its start. Both are written back
		// from index 0, so playback begins with the recorded segment.
		int			sample_len	=m_rec_end_pos - m_rec_start_pos;
		if (sample_len<0)
			sample_len			+=GetComponent<AudioSource>().clip.samples;
		
		int			tail_len	=GetComponent<AudioSource>().clip.samples-m_rec_start_pos;
		int			frt_len		=sample_len>tail_len?tail_len:sample_len;
		int			end_len		=sample_len-frt_len;
		
			float[]		trec_data	=new float[sample_len];
			float[]		tfrt_data	=new float[frt_len];
			
			GetComponent<AudioSource>().clip.GetData(tfrt_data, m_rec_start_pos);
			tfrt_data.CopyTo(trec_data,0);
			
			if(end_len!=0)
			{
				float[]		tend_data	=new float[end_len];
				GetComponent<AudioSource>().clip.GetData(tend_data, 0);
				tend_data.CopyTo(trec_data,(tfrt_data.Length));
			}
			
			GetComponent<AudioSource>().clip.SetData(trec_data,0);
			
		}
		
		// The rotated segment fills only the front of the full-length clip; IsFromPlayToListen
		// ends playback by time, not at the clip end.
		GetComponent<AudioSource>().Play();
		dbg_log("Mic Play Started");
	}
	
	
	//状态时录音，但是时间过长或者声音很小时
	public bool IsFromRecordToPlay(){
		// True after _AvgVol_DurationStart seconds (0.8 by default) without a peak above
		// _RecEndThre, or within 0.6 s of the clip length, e.g. at 14.4 s of 15. It is also true
		// whenever sound is switched off in DALPetInfo.
		if (_Status == StatusEnum.RECORD) {
			if(_AvgVol_Duration<=0f || (_Had_Rec_Secs+0.6f)>=_Mic_Max_Rec_Sec)
				return true;
		}
		if(_Status == StatusEnum.RECORD)
			if(!DALPetInfo.UseSound)
				return true;

		return false;
	}
	
//由监听状态到录音状态
	public bool IsFromListenToRecord(){
		// One frame's peak at or above _RecStaThre is enough, provided DALPetInfo.UseSound is set.
		if (_Status == StatusEnum.LISTEN)
			if(_AvgVol >= _RecStaThre)
				if(DALPetInfo.UseSound)	  //添加二次声音处理后的处理
				return true;
		return false;
	}
//由播放状态到监听状态
	public bool IsFromPlayToListen(){
		
		if (_Status == StatusEnum.PLAY ){
			// Ends slightly before the recorded length, trimming part of the trailing quiet: with
			// 5 s recorded and the 0.8 default, at 5 - 0.8/3 ≈ 4.73 s.
			if(_Had_Ply_Secs>=(_Had_Rec_Secs-_AvgVol_DurationStart/3f))
			return true;
		}
		
		return false;
	}


	void Update ()
	{
		
		// While the listen delay runs, neither the level nor the positions are updated.
		if (_Status == StatusEnum.LISTEN && m_delay_listen > 0f) {	//启动监听后，暂时不处理
			m_delay_listen		-=Time.deltaTime;
			return ;
		}
		// 计算平均音量
		CalAvgVol();
		
		switch (_Status) {
		case StatusEnum.NONE:
			break;
		case StatusEnum.LISTEN:
			_Had_Lis_Secs	+=Time.deltaTime;
			m_rec_start_pos	=Microphone.GetPosition(null);
			break;
		case StatusEnum.RECORD:
			// The end index follows the write position each frame, so MStartPlay copies up to the
			// last frame's position.
			m_rec_end_pos				=Microphone.GetPosition(null);
			_Had_Rec_Secs				+=Time.deltaTime;
			
			if(_AvgVol>_TalkMaxBound)
				_TalkMaxBound			=_AvgVol;
			
			if(_AvgVol>_RecEndThre){
				_AvgVol_Duration		=_AvgVol_DurationStart;
			}
			else
			{
					_AvgVol_Duration			-=Time.deltaTime;
			}
			break;
		case StatusEnum.PLAY:
			// Seconds into the clip, compared with _Had_Rec_Secs by IsFromPlayToListen.
			_Had_Ply_Secs				=GetComponent<AudioSource>().time;
			_TalkValNormal				=Mathf.Clamp01((_AvgVol_Dragged-_TalkMinBound)/(_TalkMaxBound-_TalkMinBound));			
			break;
		}
	}
	
	void Start ()
	{
		
	}
	
	
		void OnGUI()
		{
		dgb_gui_info();
		}

	#region DBG 相关的方法和属性
	//添加DBG信息
	private void dbg_log(string str)
	{
		if(!_dbgMode) return ;
		
		// Newest entries are prepended; past 4000 characters the log is cut to its first 1000,
		// which keeps the latest lines.
		m_dbg_log_str							=Time.time+":"+str+"\n"+m_dbg_log_str;
		
		if(m_dbg_log_str.Length>4000)
			m_dbg_log_str	=m_dbg_log_str.Substring(0,1000);
	}
	
	//打印信息在屏幕上
	private void dgb_gui_info()
	{
		if(!_dbgMode) return ;
		
		int					mRate=400;
		// The panel is laid out in a 400-unit-wide space scaled to the screen, e.g. factor 3 on a
		// 1200-pixel-wide screen.
		float				mRatio=(float)Screen.width/(float)mRate;
		GUI.matrix=Matrix4x4.TRS(Vector3.one,Quaternion.identity,new Vector3(mRatio,mRatio,1));
		GUI.skin.box.alignment = TextAnchor.UpperLeft;
		//控制最外边界
		m_dbg_gui_scrollPos						=GUI.BeginScrollView(new Rect(10,10,mRate-10,mRate*4/3-10),m_dbg_gui_scrollPos,new Rect(0,0,mRate-30,mRate*2));
		GUILayout.BeginArea(new Rect(0,0,mRate-30,mRate*2-20));
		
		//dbg infoh和预处理方法
		GUILayout.BeginHorizontal();
		GUILayout.Label("RecFreq");
		int recFreq;
		// Edited values are stored only when they parse as integers, and they take effect at the
		// next Microphone.Start.
		if(int.TryParse(GUILayout.TextArea(_Mic_Rec_Freq.ToString()), out recFreq))
			_Mic_Rec_Freq = recFreq;
		GUILayout.Label("_Mic_Max_Rec_Sec");
		int maxRecSec;
		if(int.TryParse(GUILayout.TextArea(_Mic_Max_Rec_Sec.ToString()), out maxRecSec))
			_Mic_Max_Rec_Sec = maxRecSec;
		GUILayout.EndHorizontal();
	
		GUILayout.BeginHorizontal();
		GUILayout.Box("_Rec_Freq: "+_Mic_Rec_Freq+" , _Max_Rec_Sec: "+_Mic_Max_Rec_Sec +" , "+_Status+"\nm_rec_start_pos:"+m_rec_start_pos+" m_rec_end_pos:"+m_rec_end_pos+"\n_Had_Lis_Secs: "+_Had_Lis_Secs+"\n_Had_Rec_Secs: "+_Had_Rec_Secs+"\n_Had_Ply_Secs: "+_Had_Ply_Secs+"\nMonoHeap:"+UnityEngine.Profiling.Profiler.GetMonoHeapSize()/1024+"K MonoUsed:"+UnityEngine.Profiling.Profiler.GetMonoUsedSize()/1024+"K Total:"+UnityEngine.Profiling.Profiler.GetTotalAllocatedMemory()/1024+"K \nTotalReserve:"+UnityEngine.Profiling.Profiler.GetTotalReservedMemory()/1024+" UnusedReserved:"+UnityEngine.Profiling.Profiler.GetTotalUnusedReservedMemory()/1024 );
		GUILayout.EndHorizontal();
		
		//各种门限值的调节
		GUILayout.BeginHorizontal();
		GUILayout.Label("_RecStaThre="+this._RecStaThre.ToString("f4"),GUILayout.Width(150));
		this._RecStaThre				=GUILayout.HorizontalSlider(this._RecStaThre,0f,1f);
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		GUILayout.Label("_RecEndThre="+this._RecEndThre.ToString("F4"),GUILayout.Width(150));
		this._RecEndThre				=GUILayout.HorizontalSlider(this._RecEndThre,0f,1f);
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		GUILayout.Label("_AvgVol= "+this._AvgVol.ToString("f4"),GUILayout.Width(150));
		// Sliders whose result is not assigned only display a value.
		GUILayout.HorizontalSlider(this._AvgVol,0f,1f);
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		GUILayout.Label("_AvgVolDrg= "+this._AvgVol_Dragged.ToString("f4"),GUILayout.Width(150));
		GUILayout.HorizontalSlider(this._AvgVol_Dragged,0f,1f);
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		GUILayout.Label("_AvgVolDur= "+this._AvgVol_Duration.ToString("f4"),GUILayout.Width(150));
		GUILayout.HorizontalSlider(this._AvgVol_Duration,0f,this._AvgVol_DurationStart);
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		GUILayout.Label("_TalkMinBound= "+this._TalkMinBound.ToString("f4"),GUILayout.Width(150));
		_TalkMinBound					=GUILayout.HorizontalSlider(this._TalkMinBound,0f,1f);
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		GUILayout.Label("_TalkMaxBound= "+this._TalkMaxBound.ToString("f4"),GUILayout.Width(150));
		this._TalkMaxBound				=GUILayout.HorizontalSlider(this._TalkMaxBound,0f,1f);
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		GUILayout.Label("_TalkValNormal= "+this._TalkValNormal.ToString("f4"),GUILayout.Width(150));
		GUILayout.HorizontalSlider(this._TalkValNormal,0f,1f);
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		GUILayout.Label("audio.pitch= "+this.GetComponent<AudioSource>().pitch.ToString("f4"),GUILayout.Width(150));
		// Changes the AudioSource pitch between 0.2 and 3, which affects recorded playback.
		this.GetComponent<AudioSource>().pitch			=GUILayout.HorizontalSlider(this.GetComponent<AudioSource>().pitch,0.2f,3f);
		GUILayout.EndHorizontal();
		
		//start buttons,设备信息，模式切换信息
		GUILayout.BeginHorizontal();
		if(GUILayout.Button("MicDevInfo")){
			dbg_log("MicDevInfo");
			string[] dev							=Microphone.devices;
			int 	 min,max;
			for(int i=0;i<dev.Length;i++){
				Microphone.GetDeviceCaps(dev[i],out min,out max);
				dbg_log("dev"+i+":"+dev[i]+", \tfreq[ "+min+" ~ "+max+" ] ");
				
			}
			
			dbg_log("----------");
		}
		
		if(GUILayout.Button("StartListen")){
			dbg_log("StartListen");
			this.MStartListen();
		}

		if(GUILayout.Button("StartRecord")){
			dbg_log("StartRecord");
			this.MStartRecord();
		}
		if(GUILayout.Button("StartPlay")){
			dbg_log("StartPlay");
			this.MStartPlay();
		}
		if(GUILayout.Button("Close")){

			// Turning debug mode off hides this panel and stops dbg_log from adding entries.
			this._dbgMode=false;
		}
		GUILayout.EndHorizontal();

		GUILayout.Box(m_dbg_log_str);
		
		GUILayout.EndArea();
		GUI.EndScrollView();

	}
	#endregion
}
