/*
 * Makes an invisible trigger volume hurt the player while they are inside it and steer any family
 * member inside it. Start hides the renderer and turns the collider into a trigger. The trigger
 * callbacks record the latest family member and whether the player has entered. FixedUpdate then
 * drains PlayerScript.Current.Health at DamagePerSec per second and sets the member's
 * targetDirection to face away from the volume. Update keeps the shared static ClosestFire
 * pointing at the instance nearest the player.
 */
using UnityEngine;

public class DamageScript : MonoBehaviour {
    public static AudioSource FireSoundEmitter;

    public static DamageScript ClosestFire;

    public float DamagePerSec = 1;

    private float DistanceFromPlayer;

    void OnEnable ()
    {
        gameObject.layer = 13;
    }

    private Renderer _renderer;
    private Collider _collider;

	void Start ()
	{
	    _renderer = GetComponent<Renderer>();
	    _collider = GetComponent<Collider>();

	    if (_renderer != null)
	    {
	        _renderer.enabled = false;
	    }

	    if (_collider != null)
	    {
	        _collider.isTrigger = true;
	    }
	}

    void Update()
    {
        DistanceFromPlayer = (transform.position - PlayerScript.Current.transform.position).magnitude;
        // Compares against the distance the current holder stored in its own latest Update, so
        // update order decides the winner within a frame. A destroyed holder compares equal to
        // null under Unity's overloaded operator and is replaced.
        if (ClosestFire == null || DistanceFromPlayer < ClosestFire.DistanceFromPlayer)
        {
            ClosestFire = this;
        }
    }

    private FamilyScript _currentFamilyScript;

    private bool _isBurningPlayer;

	void FixedUpdate () {
	    // && binds tighter than ||, so the null check guards only the bounds test. Damage applies
	    // if the player stands inside the hidden renderer's bounds, or if the player has entered
	    // the trigger and CanSeePlayer holds from this volume's position.
	    if (_renderer != null
	        && _renderer.bounds.Contains(PlayerScript.Current.transform.position)
	        || (_isBurningPlayer && PlayerScript.Current.CanSeePlayer(transform.position)))
	    {
	        Damage();
	    }

        if (_currentFamilyScript)
        {
            var d = _currentFamilyScript.transform.position - transform.position;
            // d points from the volume's centre to the member, so the member's new heading leads
            // away from the fire.
            _currentFamilyScript.targetDirection = Quaternion.LookRotation(d).eulerAngles.y;
        }
    }

    void OnTriggerEnter(Collider collider)
    {
        // The last family member to enter is tracked; other entrants leave it, and the burning
        // flag, as they are.
        var f = collider.GetComponent<FamilyScript>();
        if (f != null)
        {
            _currentFamilyScript = f;
        }
        _isBurningPlayer |= collider.gameObject == PlayerScript.Current.gameObject;
    }

    void OnTriggerExit(Collider collider)
    {
        var f = collider.GetComponent<FamilyScript>();
        // A collider without FamilyScript yields null, which matches only when no member is
        // tracked.
        if (f == _currentFamilyScript)
        {
            _currentFamilyScript = null;
        }

        if (_isBurningPlayer && collider.gameObject == PlayerScript.Current.gameObject)
        {
            _isBurningPlayer = false;
        }
    }

    void Damage()
    {
        // Scaled by the fixed step because it runs once per physics step; e.g. DamagePerSec 1 at a
        // 0.02 s step removes 0.02 health per step, so 1 per second.
        PlayerScript.Current.Health -= DamagePerSec * Time.fixedDeltaTime;
    }
}
