/*
 * Drives a player car through a timed level with Unity wheel colliders, controlled by UI button
 * press and release handlers that set motor, brake and steer values and the flags that Update
 * reads each frame. Update runs the brake lights, rolls and turns the wheel meshes, ramps steering
 * while a direction is held, and counts down the level timer; when it runs out, play freezes, the
 * controls are hidden, a fail screen appears and an interstitial ad is requested once. OnGUI turns
 * the remaining time into an mm:ss readout, runs the start countdown overlays that unlock pausing,
 * and sets the speedometer and engine sound from speed. Trigger contacts end the level at a
 * destination, store a respawn point at checkpoints and play a crash sound on anything else, and
 * refreshing moves the car back to that point. Freezing is done by setting Time.timeScale to zero
 * and hiding the same group of control objects.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using GoogleMobileAds;
using GoogleMobileAds.Api;


/// <summary>
/// Expects a Rigidbody and an AudioSource on the same object, since Update, OnGUI and the trigger
/// handler fetch and use both directly.
/// </summary>
public class NewCarScript1 : MonoBehaviour
{
        private Vector3 initialPosition;
        private Vector3 initialRotation;
        public GameObject carbody;
        private string sceneName;
        public AudioClip failAlert;
        public Camera frontCamera;
		public GameObject mCamera;
		public GameObject engine;
	    /// <summary>
	    /// Stays false until OnGUI reaches 3:29 on the timer, so pausing and refreshing do nothing
	    /// during the start countdown.
	    /// </summary>
	    private bool doPause=false;
		public GameObject nextLevelButton;
		public GameObject pp;
		public GameObject pp1;
		public GameObject retry_button_image;
		public GameObject mainMenuImage;
		public GameObject mainMenuImageCopy;
		public GameObject accelerometer;
		public GameObject brakes;
		public GameObject steeringWheel;
		public GameObject meter;
		public GameObject tmeter;
		public GameObject minimapobject;
		public GameObject teleportObject;
        public Vector3 previousPositionVector;
        private bool isBraked=false;
        /// <summary>
        /// Set when the accelerator is released and cleared by Update once the car is almost or
        /// fully stopped; with downPressed it decides whether the brake lights show.
        /// </summary>
        private bool lastTimeAccPressed=false;
        /// <summary>
        /// Seconds left in the level: 216 is 3 minutes 36 seconds, of which the first six run the
        /// start countdown in OnGUI before the 03:30 of driving time begins.
        /// </summary>
        private float timer=216.0f;
        public GameObject incompletePic;
        public GameObject reload;
        public Text speedometer;
        public Text sped;
        public GameObject leftBrakeLight;
        public GameObject rightBrakeLight;
        /// <summary>
        /// Respawn uses initialPosition and initialRotation, not this field.
        /// </summary>
        public Vector3 lastCheckpointPosition;
		public GameObject disabling;
		public GameObject body;
		private bool pauseMenu=false;
		public GameObject ready;
        public GameObject go;
        public GameObject txt;
        public GameObject car;
        public WheelCollider wheel_frontleft;
        public WheelCollider wheel_frontright;
        public WheelCollider wheel_backleft;
        public WheelCollider wheel_backright;
        public Transform w_fl;
        public Transform w_fr; 
        public Transform w_rr;  
        public Transform w_rl;
        public float mototor = 20.0f;
        public float revmototor = -30.0f;
        private float steerangle;
        /// <summary>
        /// X Euler angle given to the front wheel meshes; Update changes it by whole degrees per
        /// frame, not scaled by time.
        /// </summary>
        private float rotangle;
        private float speedValue;
        public bool pressBrake;
        private bool isOne = true;
        /// <summary>
        /// Private and never assigned here, so it stays false and the handlers drive and brake only
        /// the rear wheels.
        /// </summary>
        private bool fourwheel;
        private Boolean rightPressed;
        private Boolean leftPressed;
        private Boolean upPressed;
        private Boolean downPressed;
        private BannerView bannerView;
        private InterstitialAd interstitial;
        private bool allowTextObjective=false;
        private int CurrentLevel;
        private float fixX;
        private float fixY;
        private float fixZ;
        public AudioClip crashSound;
        public GameObject vagueImage;
        public GameObject vagueImage1;
	/// <summary>
	/// Guards the timeout branch in Update so the fail screen and ad request happen once.
	/// </summary>
	private bool interstitialBuilt=false;

        /// <summary>
        /// Keeps the banner in a field so the timeout branch in Update and stopBanner can hide and
        /// destroy it later.
        /// </summary>
        private void RequestBanner()
        {
                string adUnitId = "YOUR_BANNER_AD_UNIT_ID";
                bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Top);
                // Create an empty ad request.
                AdRequest request = new AdRequest.Builder().Build();
                // Load a banner ad.
                bannerView.LoadAd(request);
        }
        void Awake() {}
	// Use this for initialization
	void Start ()
        {
                allowTextObjective=true;
                RequestBanner();
                ready.SetActive(false);
		Time.timeScale=1;
		go.SetActive(false);
                sceneName = Application.loadedLevelName;
                // This is the respawn point until a checkpoint trigger replaces it.
                // initialRotation stays at zero until then, so respawning first gives identity
                // rotation.
                initialPosition = this.gameObject.transform.position;

        }


        /// <summary>
        /// Motor torque stays at mototor until AccUpEvent changes it; upPressed makes Update spin
        /// the wheel meshes faster.
        /// </summary>
        public void AccDownEvent()
        {
            if (fourwheel == true)
            {
                wheel_frontright.motorTorque = mototor;
                wheel_frontleft.motorTorque = mototor;
            }

            wheel_backright.motorTorque = mototor;
            wheel_backleft.motorTorque = mototor;

            upPressed = true;
        }

        /// <summary>
        /// The driven wheels end at zero motor torque, so the car coasts; lastTimeAccPressed lets a
        /// later brake press light the brake lights.
        /// </summary>
        public void AccUpEvent()
        {
            upPressed = false;

            if (fourwheel == true)
            {
                wheel_frontright.motorTorque = 10.0f;
                wheel_frontleft.motorTorque = 10.0f;
            
            }

              wheel_backright.motorTorque = 10.0f;
              wheel_backleft.motorTorque = 10.0f;

              // Now release gas pedal
              
              

		      if (fourwheel == true)
              {
                  wheel_frontright.motorTorque = 0;
                  wheel_frontleft.motorTorque = 0;
              
              }

              wheel_backright.motorTorque = 0;
              wheel_backleft.motorTorque = 0;
			lastTimeAccPressed=true;
        }

        /// <summary>
        /// Sets brake torque 15 and the negative motor torque revmototor (-30 by default) on the
        /// driven wheels together, so one button both brakes and pushes backward.
        /// </summary>
        public void BrakeDownEvent()
        {
            if (fourwheel == true)
            {
                wheel_frontleft.brakeTorque = 15.0f;
                wheel_frontright.brakeTorque = 15.0f;
            }

            wheel_backleft.brakeTorque = 15.0f;
            wheel_backright.brakeTorque = 15.0f;

            if (fourwheel == true)
            {
                wheel_frontleft.motorTorque = revmototor;
                wheel_frontright.motorTorque = revmototor;
            }

            wheel_backleft.motorTorque = revmototor;
            wheel_backright.motorTorque = revmototor;

            downPressed = true;
        }


        /// <summary>
        /// Clears both brake and motor torque, so if the accelerator is still held the car has no
        /// drive until it is pressed again.
        /// </summary>
        public void BrakeUpEvent()
        {
            if (fourwheel == true)
            {
                wheel_frontleft.brakeTorque = 0.0f;
                wheel_frontright.brakeTorque = 0.0f;
            }

            wheel_backleft.brakeTorque = 0.0f;
            wheel_backright.brakeTorque = 0.0f;
			// This flag is never read.
			isBraked=true;


            if (fourwheel == true)
            {
                wheel_frontleft.motorTorque = 0.0f;
                wheel_frontright.motorTorque = 0.0f;
            }

            downPressed = false; 
            wheel_backleft.motorTorque = 0.0f;
            wheel_backright.motorTorque = 0.0f;
        }

        /// <summary>
        /// Only raises the flag; Update ramps the steer angle while it is set.
        /// </summary>
        public void leftDownEvent() 
        {
            leftPressed = true;
        }

        /// <summary>
        /// Resetting steerangle makes the next press ramp from zero; the meshes also lose their
        /// roll angle until SteerWheels reapplies rotangle on the next Update.
        /// </summary>
        public void leftUpEvent()
        {
            leftPressed = false;

            steerangle = 0f;
            wheel_frontleft.steerAngle = 0f;
            wheel_frontright.steerAngle = 0f;

                        w_fl.localEulerAngles = Vector3.zero;
                        w_fr.localEulerAngles = Vector3.zero;
        }
        public void rightDownEvent() {
                rightPressed = true;
        }
        public void rightUpEvent()
        {
            rightPressed = false;

            steerangle = 0f;
            wheel_frontleft.steerAngle = 0f;
            wheel_frontright.steerAngle = 0f;

            // Checking the state of the wheel and bringing it to intial state.
            w_fl.localEulerAngles = new Vector3(0, -steerangle, 0);
            w_fr.localEulerAngles = new Vector3(0, -steerangle, 0);
        }

    /// <summary>
    /// The three tag checks are independent ifs; a tag matches at most one of them.
    /// </summary>
    void OnTriggerEnter (Collider other)
    {
		if(other.tag=="Destination") {
		// With timeScale at zero, Time.deltaTime is zero, so the level timer in Update stops and
		// the timeout branch is not reached.
		Time.timeScale=0.0f;
		mCamera.audio.Pause ();
		engine.audio.Pause ();
		teleportObject.SetActive(false);
		accelerometer.SetActive(false);
		brakes.SetActive(false);
		steeringWheel.SetActive(false);
		minimapobject.SetActive(false);
		meter.SetActive(false);
		tmeter.SetActive(false);
 		pp.SetActive(false);
		}
        if (other.tag == "CheckPoint") {
            // Stores the checkpoint trigger's own position and rotation for refreshing to use.
            initialPosition = other.transform.position;
            initialRotation = other.transform.rotation.eulerAngles;
        }
        // Road, Destination and CheckPoint contacts are silent; any other tag, including untagged,
        // plays the crash sound.
        if (other.tag != "Destination" && other.tag != "CheckPoint" && other.tag != "Road") { audio.PlayOneShot(crashSound); }
    }

        /// <summary>
        /// X gives the rolling angle and Y the steer direction, matching the collider sign: left
        /// uses -steerangle like the colliders. It runs before the steering input in Update, so it
        /// shows the previous frame's angle.
        /// </summary>
        private void SteerWheels()
        {
            if (leftPressed)
            {
                w_fl.localEulerAngles = new Vector3(rotangle, -steerangle, 0.0f);
                w_fr.localEulerAngles = new Vector3(rotangle, -steerangle, 0.0f);
            }
            else if (rightPressed)
            {
                w_fl.localEulerAngles = new Vector3(rotangle, steerangle, 0.0f);
                w_fr.localEulerAngles = new Vector3(rotangle, steerangle, 0.0f);
            }
            else
            {
                w_fl.localEulerAngles = new Vector3(rotangle, 0, 0);
                w_fr.localEulerAngles = new Vector3(rotangle, 0, 0);
            }

        }

        private bool togglePause()
        {
            if (Time.timeScale == 0.0f)
            {
                Time.timeScale = 1;
                return false;
            }
            else
            {
                Time.timeScale = 0.0f;
                return true;
            }
        }

		/// <summary>
		/// Toggles the pause menu only after the countdown has set doPause; opening it hides the
		/// controls and shows an interstitial through the ad SDK each time.
		/// </summary>
		public void pausing() {
			if(doPause){
				if (pauseMenu) {
						Time.timeScale = 1;
						pauseMenu = false;
						vagueImage.SetActive (false);
						pp.SetActive (true);
						retry_button_image.SetActive (false);
						pp1.SetActive (false);
						mainMenuImage.SetActive (false);
						teleportObject.SetActive (true);
						accelerometer.SetActive (true);
						brakes.SetActive (true);
						steeringWheel.SetActive (true);
						minimapobject.SetActive (true);
						meter.SetActive (true);
						tmeter.SetActive (true);
						this.gameObject.audio.UnPause ();
						// Camera and engine audio restart with Play rather than UnPause, while the
						// car's own audio source resumes where it stopped.
						mCamera.audio.Play ();
						engine.audio.Play ();
		

				} else {
					

						Time.timeScale = 0;
						pauseMenu = true;
						vagueImage.SetActive (true);
						// audio stop 
						this.gameObject.audio.Pause ();
						mCamera.audio.Pause ();
						engine.audio.Pause ();
						teleportObject.SetActive (false);
						accelerometer.SetActive (false);
						brakes.SetActive (false);
						steeringWheel.SetActive (false);
						minimapobject.SetActive (false);
						meter.SetActive (false);
						tmeter.SetActive (false);
						mainMenuImage.SetActive (true);
						pp1.SetActive (true);
						pp.SetActive (false);
						engine.audio.Pause ();
						retry_button_image.SetActive (true);
					ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.HomeScreen);
			}
		}
	}



        /// <summary>
        /// Speed in km/h is velocity magnitude times 3.6; a car at exactly zero clears
        /// lastTimeAccPressed, so braking from rest shows no brake lights.
        /// </summary>
        void Update ()
        {

            //------ Braking Light Logic ---- 

            if (GetComponent<Rigidbody>().velocity.magnitude * 3.6f == 0) { lastTimeAccPressed = false; }

            // Enable and disable brakelights 
            if (downPressed == true && lastTimeAccPressed == true)
            {
                leftBrakeLight.GetComponent<Renderer>().enabled = true;
                rightBrakeLight.GetComponent<Renderer>().enabled = true;
                // A speed strictly between 0 and 1 km/h, e.g. 0.5, turns the lights off and clears
                // the flag, so they go out as the car creeps to a stop.
                if (GetComponent<Rigidbody>().velocity.magnitude * 3.6f > 0) { if (GetComponent<Rigidbody>().velocity.magnitude * 3.6f < 1) { leftBrakeLight.GetComponent<Renderer>().enabled = false; rightBrakeLight.GetComponent<Renderer>().enabled = false; lastTimeAccPressed = false; } }
            }
            else
            {
                leftBrakeLight.GetComponent<Renderer>().enabled = false;
                rightBrakeLight.GetComponent<Renderer>().enabled = false;
            }

            //-------- Timer ----------
            if (timer > 1.0f) { timer -= Time.deltaTime; }
            else if (!interstitialBuilt)
            {
                // Reached once timer is at or below 1 second, which OnGUI shows as 00:01, since
                // the countdown stops subtracting there.
                bannerView.Hide();
                bannerView.Destroy();
                Time.timeScale = 0.0f;
                teleportObject.SetActive(false);
                accelerometer.SetActive(false);
                brakes.SetActive(false);
                steeringWheel.SetActive(false);
                minimapobject.SetActive(false);
                meter.SetActive(false);
                tmeter.SetActive(false);
                vagueImage.SetActive(true);
                incompletePic.SetActive(true);
                reload.SetActive(true);
                mCamera.audio.Pause();
                engine.audio.Pause();
                mainMenuImageCopy.SetActive(true);
                audio.PlayOneShot(failAlert);
                pp.SetActive(false);
                // Sets interstitialBuilt, so later frames skip this whole branch.
                buildInterstitial();
            }
            //--------- Timer End

            //---------- Smooth rotation de wheels locally ----------

            if (GetComponent<Rigidbody>().velocity.z > 0.0f) {
                // Uses the world-space z velocity: forward motion adds a degree of roll per frame,
                // standing still or reversing takes one away.
                rotangle++;
            }

            if (GetComponent<Rigidbody>().velocity.z == 0.0f) {
                rotangle--;
            }

            if (GetComponent<Rigidbody>().velocity.z < 0.0f) {
                rotangle--;
            }
            
            // Holding the accelerator adds one more degree, e.g. +2 per frame while moving forward
            // with z above zero.
            if (upPressed == true)
            {
                rotangle = rotangle + 1.0f;
            }
            

            //---------- Function to steer ------------------------
            SteerWheels();

            //----------- Steering input --------------------------
            if (leftPressed == true && steerangle < 20.0f)
            {
                // The check before adding means the angle tops out at 20 degrees, reached after 40
                // frames of holding from zero (19.5 + 0.5).
                steerangle = steerangle + 0.5f;
                wheel_frontleft.steerAngle = -steerangle;
                wheel_frontright.steerAngle = -steerangle;
            }

            if (rightPressed == true && steerangle < 20.0f)
            {
                steerangle = steerangle + 0.5f;
                wheel_frontleft.steerAngle = steerangle;
                wheel_frontright.steerAngle = steerangle;
            }

        }

        /// <summary>
        /// Destroys the banner created in Start; the timeout branch in Update also destroys it.
        /// </summary>
        public void stopBanner() {
                bannerView.Destroy ();
        }

        /// <summary>
        /// Loads the ad and marks it built; the load request itself carries no targeting.
        /// </summary>
        public void buildInterstitial() {
                interstitial = new InterstitialAd("YOUR_INTERSTITIAL_AD_UNIT_ID");
                AdRequest request = new AdRequest.Builder().Build();
                interstitial.LoadAd(request);
                interstitialBuilt = true;
        }

        /// <summary>
        /// Unity can call OnGUI several times per frame, so each countdown step below may run on
        /// many calls while its second is shown; repeated SetActive calls leave the same state.
        /// </summary>
        public void OnGUI()

        {
                // Integer division on the rounded timer, e.g. 216 gives 3 minutes and 36 seconds,
                // 215.4 rounds to 215 and gives 3 and 35.
                float minutes = Mathf.RoundToInt(timer) / 60;
                float seconds = Mathf.RoundToInt(timer) % 60;

                String m;
                String s;

                // Pads to two digits, e.g. 5 seconds becomes "05".
                if (minutes < 10) {
                        m = "0" + minutes.ToString();
                }
                else {
                        m = minutes.ToString();
                }

                if (seconds < 10) {
                        s = "0" + seconds.ToString();
                }
                else {
                        s = seconds.ToString();
                }

                // The start sequence runs on the timer: 3:34 shows the objective text, 3:32 swaps
                // it for the ready image, 3:30 swaps that for go.
                if (seconds == 34.0f && minutes == 3.0f)
                {
			       vagueImage1.SetActive (true);
			       txt.SetActive (true);
                }

                if (seconds == 32.0f && minutes == 3.0f)
                {
			       vagueImage1.SetActive (false);
			       txt.SetActive (false);
                       ready.SetActive(true);
                }

                if (seconds == 30.0f && minutes == 3.0f)
                {
                    ready.SetActive(false);
                    go.SetActive(true);

                }

		// At 3:29 the countdown ends: go is hidden, the disabling object is switched off and
		// pausing is unlocked.
		if (seconds == 29.0f && minutes == 3.0f){
			go.SetActive (false);
			disabling.SetActive(false);
			doPause=true;
		}


                speedValue = GetComponent<Rigidbody>().velocity.magnitude * 3.6f;
                float pitchAccel = GetComponent<Rigidbody>().velocity.magnitude * 3.6f;
                // At rest volume is 0.5 and pitch 1.1; at 50 km/h they reach 1.0 and 1.6, and
                // AudioSource volume does not rise above 1 at higher speeds.
                carbody.audio.volume = (pitchAccel / 100.0f) + 0.5f;
                carbody.audio.pitch = (pitchAccel / 100.0f) + 1.1f;

                speedometer.text = speedValue.ToString("f0") + " km/h";

                // During the countdown the readout holds at 03:30, e.g. 215 seconds is 3:35 and
                // shows "03:30", while 200 seconds is 3:20 and shows "03:20".
                if (((minutes <= 3.0f) && (seconds <= 30.0f)) || (minutes < 3.0f))
                {
                    sped.text = " " + m + ":" + s;
                }
                else {
                    sped.text = "03:30";
                }

	}


       public void showObj ()
       {
       }

		/// <summary>
		/// Respawns only when driving is unlocked and the pause menu is closed, using the point
		/// stored by OnTriggerEnter or the start position.
		/// </summary>
		public void refreshing ()
		{

			if (doPause && !pauseMenu) {

				this.gameObject.transform.position = initialPosition;

				// Only linear velocity is reset; the car keeps the position and rotation set here
				// from the next physics step.
				this.gameObject.rigidbody.velocity = Vector3.zero;
				this.gameObject.transform.rotation = Quaternion.identity;
				// initialRotation holds Euler angles from the checkpoint transform, so respawning
				// restores the checkpoint's heading.
				this.gameObject.transform.rotation = Quaternion.Euler (initialRotation);
			}
		}
}
