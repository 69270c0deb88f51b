/*
 * Player character logic. Each fixed step probes the ground and times how long the player has
 * barely moved. Each late update feeds those results into the animator, runs the alarm sequence
 * begun by TriggeredAlarm, builds up smoke exposure that drains health and tints a fog overlay on
 * the camera, and sets hints. Both methods bind the control scheme to this player first and skip
 * that frame when they have to.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PlayerScript : CharacterUtility {
	
	public bool isCrouching;
	public bool isStopped;
	public float currentSpeed;
	bool isControlSchemeReady = false;
	
	public GameObject helper;
	public float targetX = 0;
	public float targetZ = 0;
	public bool updatedTargetSuccessfully = false;
	public bool pausedAnimation = false;
	public float AnimationSpeed;
	public bool isTouchReady;
	public bool isQuickLaneAdjust;
	public RaycastHit hitInfo;
	public Vector3 snap;
	float _targetDirection;
	float _sideStepFactor;
	public float ySpeed;
	public static PlayerScript Current;
	public bool StartedControlScheme;
	
	/// <summary>
	/// Wraps the value into 0 to 360 for inputs of -360 and up: -90 becomes 270 and 450 becomes 90.
	/// Each assignment also sets updatedTargetSuccessfully.
	/// </summary>
	public float targetDirection {
		
		get { return _targetDirection; }
		
		set {
			_targetDirection = value;
			if(_targetDirection < 0){
				_targetDirection += 360;
			}
			_targetDirection = _targetDirection % 360;
			updatedTargetSuccessfully = true;
		}
		
	}
	
	/// <summary>
	/// A NaN value is ignored and the previous factor is kept.
	/// </summary>
	public float sideStepFactor {
		
		get { return _sideStepFactor; }
		
		set {
			if(Single.IsNaN(value)){ return; }
			_sideStepFactor = value;
		}
		
	}
	
	void Awake(){
		Current = this;
		// Unity ignores targetFrameRate while vsync is on, so vsync is disabled.
		QualitySettings.vSyncCount = 0;
		Application.targetFrameRate = 60;
	}
	
	void Start() {
		CharacterID = GUIScript.CharacterID;
	}
	
	float _health = 1;
	
	public float Health {
		
		get { return _health; }
		
		set { _health = Mathf.Clamp(value, 0, 1); }
		
	}
	
	float smokeLevel;
	public int Collected = 0;
	public FamilyScript lastFollower;
	public float HeightAboveGround;
	public bool isGrounded;
	Vector3 _lastPosition;
	public float _blockedTime;
	public float _fallingGrace;
	public bool isInSmoke;
	public bool alreadyTriggeredAlarm = false;
	public float walkingDir;
	bool _isDead;
	public bool isDead {
		
		get { return _isDead; }
		
		set {
			
			// Setting true switches the GUI to GameOver; setting false only clears the flag.
			if(value == true){
				GUIScript.Current.GameState = GUIScript.GameStates.GameOver;
			}
			
			_isDead = value;
			
		}
		
	} 
	
	public bool isCoughing {
		get {
			return isInSmoke && !Current.isCrouching;
		}
	}
	
	Material fog1;
	Material fog2;
	Material fog3;
	bool oldCoughAnimation;
	
	float AlarmTime;
	public bool HasTriggeredAlarm = false;
	
	public Vector3 oldPos;
	
	public TurnerScript currentTurner;
	   
	public float CrawlTime {
		get;set;
	}
	
	public float StopTime {
		get;set;
	}
	
	public float StartTime {
		get;set;
	}
	
	/// <summary>
	/// Runs only once; later alarms are ignored. The player is placed at the alarm, turned 90
	/// degrees, moved 0.1 up and 1.5 back along that facing, and the one-second sequence in
	/// LateUpdate begins.
	/// </summary>
	public void TriggeredAlarm(AlarmScript Alarm){
		        		
		if(alreadyTriggeredAlarm){ return; }
		alreadyTriggeredAlarm = true;
		
		Animator.SetTrigger("hasTriggeredAlarm");
		
		transform.position = Alarm.transform.position;
		transform.rotation = Alarm.transform.rotation;
		transform.Rotate(0, 90, 0);
		
		transform.position += transform.rotation * new Vector3(0, 0.1f, -1.5f);
		
		AlarmTime = 1;
		
		isQuickLaneAdjust = false;
	}
	
    /// <summary>
    /// The ray runs between points one unit above the source and one unit above the player, and the
    /// player counts as visible only when nothing on that segment is hit.
    /// </summary>
    public bool CanSeePlayer(Vector3 sourcePosition){
    	sourcePosition += Vector3.up;
        Vector3 playerPosition = transform.position + Vector3.up;
        return !Physics.Raycast(sourcePosition, (playerPosition - sourcePosition), (sourcePosition - playerPosition).magnitude);
   	}
    
    void FixedUpdate(){
    	
    	if(ControlScheme.player != this){
    		GameScript.GetControlScheme.ConfigureControlScheme(this, true);
    		return;
    	}
    	
    	GameScript.GetControlScheme.ControlSchemeFixedUpdate();
    	
    	isGrounded = true;
    	
    	// The ray starts one unit above the feet, so a hit beyond 1.5 means the feet are more than
    	// half a unit up; a hit at 1.2 still counts as grounded.
    	if(Physics.Raycast(transform.position + new Vector3(0, 1, 0), Vector3.down, out hitInfo)){
			HeightAboveGround = hitInfo.distance;
			if(HeightAboveGround > 1.5){
				isGrounded = false;
			}
			else {
				isGrounded = true; // Not really, but because this may be running on stairs
			}
		}
		else {
			isGrounded = false;
		}
    	
		// Moving less than 0.015 units in a step counts as blocked, which is about 0.75 units per
		// second at 0.02 s steps; 0.5 s of this stops the run animation.
		if((_lastPosition - transform.position).magnitude < 0.015f){
			_blockedTime += Time.fixedDeltaTime;
		}
		else {
			_blockedTime = 0;
		}
		
		_lastPosition = transform.position;
    	
    }
    
    void LateUpdate(){
    	
    	if(ControlScheme.player != this){
    		GameScript.GetControlScheme.ConfigureControlScheme(this, true);
    		return;
    	}
    	
    	if(isGrounded){ _fallingGrace = 0.1f; }
    	else {
    		_fallingGrace -= Time.deltaTime;
    	}
    	
		// While AlarmTime runs down from 1, the rest of LateUpdate is skipped. As it crosses 0.5,
		// once, the alarms sound, AdjustTime receives 20 and 30 particles are emitted. In the last
		// half second the player also turns toward targetDirection.
		if(AlarmTime > 0){
			float oldAlarmTime = AlarmTime;
			AlarmTime -= Time.deltaTime;
			if(AlarmTime < 0.5f){
				if(oldAlarmTime > 0.5f){
					foreach(var Alarm in FindObjectsOfType<AlarmScript>()){
						Alarm.AudioSource.Play();
					}
					
					GameScript.Current.AdjustTime(20);
					CameraScript.Current.PlusTwenty.Emit(30);
				}
				
				float angle = Mathf.DeltaAngle(transform.eulerAngles.y, targetDirection);
				// The player turns at 90 degrees per second the shorter way; DeltaAngle(0, 270) is
				// -90, which gives a negative turn.
				float turn = 90 * Time.deltaTime * Mathf.Sign(angle);
				transform.Rotate(0, turn, 0);
			}		
			
			updatedTargetSuccessfully = false;
			
			return;
		}
		
		// The first frame in which the game runs only marks the scheme as ready; the scheme's
		// update starts on the next frame.
		if(isControlSchemeReady){
			GameScript.GetControlScheme.ControlSchemeUpdate();
		}
		else if(GameScript.Current.isGameRunning){
			isControlSchemeReady = true;
		}
		
		// Starts the smoke tutorial when no tutorial is active, this one has not been completed,
		// and the player has stood in smoke until the level passed 1.
		if(TutorialScript.CurrentTutorialScript == null && 
		   !TutorialScript.CompletedTutorials.Contains(TutorialScript.TutorialMode.SmokeDuck) && 
		    isInSmoke && isCrouching == false && smokeLevel > 1){
			
			TutorialScript.CurrentTutorialScript = gameObject.AddComponent<TutorialScript>();
			TutorialScript.CurrentTutorialScript.Tutorial = TutorialScript.TutorialMode.SmokeDuck;
			
		}
		
		// Detect coughs
		bool CoughAnimation = Animator.GetCurrentAnimatorStateInfo(0).IsName("cough");
		if(oldCoughAnimation == false && CoughAnimation){
			Functions.PlayRandomSound(GameConfiguration.Current.AudioCoughs, false);
		}
		oldCoughAnimation = CoughAnimation;
		
    	Animator.SetBool("hasJumped", false);
		
		if(GameScript.Current.isFinished){
			_blockedTime = 0;
		}
		
    	// Running needs a non-zero speed, recent ground contact and less than 0.5 s of being
    	// blocked.
    	Animator.SetBool("isRunning", (Mathf.Abs(currentSpeed) > 0 && _fallingGrace > 0 && _blockedTime < 0.5f));
    	
    	Animator.SetBool("isGrounded", _fallingGrace > 0);
    	
    	Animator.SetFloat("random", UnityEngine.Random.Range(0f, 1f));
    	Animator.SetBool("isCrouching", isCrouching);
    	Animator.SetBool("isChoking", isCoughing);
    	
		Animator.SetFloat("runFactor", currentSpeed / GameScript.GetControlScheme.TopMoveSpeed);
    	
    	if(TutorialScript.CurrentTutorialScript == null){
    		
    		GUIScript.currentHint = string.Empty;
    		
		   	if(!isCrouching && smokeLevel > 1.5f){
		   		GUIScript.currentHint = "Crawl under smoke";
		    }
		   	
		    if(isCrouching && smokeLevel <= 0){
		   		CrawlTime += Time.deltaTime;
		   		// While the player crouches outside smoke, the hint shows from 3 to 5 s of each 5
		   		// s cycle.
		   		if(CrawlTime % 5f > 3){ GUIScript.currentHint = "Stand up"; } 
		    }
		   	else {
		    	CrawlTime = 0;
		   	}
		    
		   	if(GameScript.GetControlScheme.SnapToGridSettings.SnapToGrid){
			   	if(GameScript.GetControlScheme.isStopped){
			   		CrawlTime = 0;
			    	StopTime += Time.deltaTime;
			    	// The hint shows in the second half of each 4 s stop cycle.
			    	if(StopTime % 4 > 2){ GUIScript.currentHint = "Swipe Up to keep moving"; }
			    }
			    else {
			   		StopTime = 0;   	
			   	}
		   	}
		   	
    	}
    	   	
    	// Exposure moves one unit per second toward 3 when standing in smoke, 1.5 when crouching
    	// in it and 0 outside, and it freezes while a tutorial runs. Entering smoke upright from
    	// 0, the health drain starts after about 1.5 s.
    	float smokeTarget = isInSmoke ? 3f : 0;
    	if(isCrouching){ smokeTarget /= 2; }
    	
    	if(TutorialScript.CurrentTutorialScript == null){
    		
    		if(smokeLevel < smokeTarget){
    			smokeLevel += Time.deltaTime;
    		}
    		if(smokeLevel > smokeTarget){
    			smokeLevel -= Time.deltaTime;
    		}
    		
    	}
    	
	    smokeLevel = Mathf.Clamp(smokeLevel, 0, 3);
    	
    	GameObject fog = Camera.main.gameObject.transform.Find("__fx_playerFog").gameObject;
    	fog.SetActive(smokeLevel == 0 ? false : true);
    	
    	// The three fog layer materials are looked up once and cached.
    	if(fog1 == null){
    		fog1 = Camera.main.gameObject.transform.Find("__fx_playerFog").Find("fog_layer1").GetComponent<Renderer>().material;
    		fog2 = Camera.main.gameObject.transform.Find("__fx_playerFog").Find("fog_layer2").GetComponent<Renderer>().material;
    		fog3 = Camera.main.gameObject.transform.Find("__fx_playerFog").Find("fog_layer3").GetComponent<Renderer>().material;
    	}
    	
    	if(isCrouching == false && smokeLevel >= 1.5){
    		// At 0.1 per second, full health runs out in 10 s.
    		Health -= 0.1f * Time.deltaTime;
    	}
    	
    	float range = 0.5f;
    	
    	// Each layer fades in over its own half unit, so a level of 1.2 gives alphas of 0.5, 0.2
    	// and 0.
    	float fogConstant1 = Mathf.Clamp(smokeLevel, 0, range);
    	float fogConstant2 = Mathf.Clamp(smokeLevel - 1, 0, range);
    	float fogConstant3 = Mathf.Clamp(smokeLevel - 2, 0, range);
 
    	fog1.color = new Color(1, 1, 1, fogConstant1);
    	fog2.color = new Color(1, 1, 1, fogConstant2);
    	fog3.color = new Color(1, 1, 1, fogConstant3);
    	
    	// The flag is cleared every frame, so smoke counts only if the flag is set again before
    	// the next LateUpdate.
    	isInSmoke = false;
    	
    	if(GameScript.Current.isGameRunning == false){
    		return;
    	}
    	
    	if(GameScript.Current.isFinished){
    		return;
    	}
    	
    	// The isDead check makes the death trigger fire only once.
    	if(Health <= 0 && isDead == false){
    		isDead = true;
    		Animator.SetTrigger("hasDied");
    	}
    	
    }
	
    void OnCollisionEnter(Collision other){
    	
		TripableScript tripable = other.gameObject.GetComponent<TripableScript>();
    	
    	if(tripable == null){ return; }
    	
       	if(other.rigidbody != null){
    		
    		// The force never drops below 750: a speed of 0.1 gives 750 and a speed of 2 gives
    		// 7000, applied equally up and forward. For DontKick objects the same total, about
    		// 9900, is applied forward only.
    		float force = Mathf.Max(750f, 3500f * currentSpeed);
       		Vector3 impulse = transform.rotation * new Vector3(0, force, force);
    		
       		if(tripable.DontKick){
	       		impulse = transform.rotation * new Vector3(0, 0, impulse.magnitude);
       		}
       		
			other.gameObject.GetComponent<Rigidbody>().AddForce(impulse);
			
			Functions.PlayRandomSound(GameConfiguration.Current.AudioImpacts, false);
			
			// Above three quarters of top speed the player stops outright.
			if(currentSpeed > GameScript.GetControlScheme.TopMoveSpeed * 0.75){
				currentSpeed = 0;
			}
			
		}
		
		// Any tripable contact halves the speed, even when the object has no rigidbody.
		currentSpeed *= 0.5f;
			
    }
	
    void OnCollisionStay(Collision col){
    	
    	if(col.collider.gameObject.layer == 13){ // Background (invisible walls, etc)
    		return;
    	}    	

    	// Every non-background contact reaches the control scheme; the checks below skip
    	// tripables.
    	GameScript.GetControlScheme.OnCollisionStay(col);
    	
    	// From here on out, controlscheme specific code
    	
    	if(col.gameObject.GetComponent<TripableScript>() != null){
    		return;
    	}
    	
    	foreach(ContactPoint contact in col.contacts){
			// Contacts are read in the player's local space. Those below y 0.05 mark the player as
			// grounded, those within 0.4 forward or back are ignored, and those further ahead stop
			// a grounded player when grid snapping is on.
			Vector3 localised = transform.InverseTransformPoint(contact.point);
			
			if(localised.y < 0.05){
				isGrounded = true;
			}
			else if(localised.z < 0.4 && localised.z > -0.4){
				continue;
			}
			else if(localised.z > 0 && 
			   		isGrounded && 
					GameScript.GetControlScheme.SnapToGridSettings.SnapToGrid){
				
				currentSpeed = 0;
			
			}
		}
    	
    }
	
}
