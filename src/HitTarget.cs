/*
 * Knockable target: it stays kinematic until Activate, then falls under physics. It dies when it
 * enters a FallZone trigger, moves beyond the maximum distance, or, if breakable, runs out of
 * hits. Death fires onDeath, which CoreController turns into score. A breakable target then hides
 * itself and releases its BrokenElem pieces; any other target shrinks over two seconds and
 * destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using OHM.UnityToolkit;
using UnityEngine.Events;

public class HitTarget : MonoBehaviour
{
    [SerializeField] private          Rigidbody    	body = null;
    [SerializeField] private          MeshRenderer 	renderer= null;
    [SerializeField] private          bool         	breakable = false;
    
    [HideInInspector] public UnityEvent onDeath;

    [SerializeField] public int         hitCount = 1;

    private CoreDef             	coreDef;
    private BrokenElem[]        	elems;
    private float               	baseMass;

    [SerializeField] private bool   canMove = true;

    public bool               Active { get; private set; }
    public bool               Dead { get; private set; }

    public int                RemainingHitCount { get; private set; }

    public void Awake()
    {
        Active = false;
        Dead = false;

        // Breakable targets collect their pieces, inactive ones included, and prepare them at
        // wake-up.
        if ( breakable )
        {
            elems = GetComponentsInChildren<BrokenElem>(true);
            foreach ( var elem in elems )
                elem.OnStart();
        }

        if ( body )
        {
            // Kinematic until Activate so the target holds its place; baseMass keeps the mass the
            // body woke with.
            body.isKinematic = true;
            baseMass = body.mass;
        }
    }

    /// <summary>
    /// Must follow Awake, which stores baseMass; refills the hit count and applies material and
    /// mass from the given CoreDef.
    /// </summary>
    public void Setup(CoreDef def)
    {
        coreDef = def;
        RemainingHitCount = hitCount;

        UpdateMaterial();
        UpdateMass();
    }

    public void Activate()
    {
        Active = true;

        if ( body )
        {
            if ( canMove )
                body.isKinematic = false;
            // Sleep keeps the body still until a contact wakes it.
            body.Sleep();
        }
    }

    protected virtual void UpdateMaterial()
    {
        // Non-breakable targets need a TargetsGroup parent, because their material depends on
        // their height above that group.
        TargetsGroup group = GetComponentInParent<TargetsGroup>();
        foreach (var renderer in GetComponentsInChildren<Renderer>(true))
        {
            if ( breakable )
                renderer.sharedMaterial = UniqueInstance<AmbianceController>.Instance.GlassTargetsMat;
            else
            {
                float height = transform.position.y - group.transform.position.y;
                renderer.sharedMaterial = UniqueInstance<AmbianceController>.Instance.GetTargetMat(height);
            }
        }
    }

    private void UpdateMass()
    {
        if ( body )
        {
            Vector3 scale = transform.lossyScale;
            // The product uses the mass the body woke with, so every call gives the same value.
            float mass = coreDef.targetsMassModifier * baseMass * scale.x * scale.y * scale.z;
            body.mass = mass;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // Triggers are ignored before activation and after death, so a target dies only once.
        if ( !Active )
            return;

        if ( Dead )
            return;

        if ( other.gameObject.GetComponent<FallZone>() )
        {
            Explode( false );
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if ( collision.gameObject.GetComponent<ThrowedObject>() )
        {
        }
    }

    /// <summary>
    /// Returns false once the target is dead. Breakable targets break when their hits run out;
    /// others only lose a hit and die by falling or leaving the play area.
    /// </summary>
    public bool HandleHit( ThrowedObject from )
    {
        if ( Dead )
            return false;

        RemainingHitCount--;
        if ( RemainingHitCount <= 0 )
        {
            if ( breakable )
                Explode( true );
        } 
        else
        {
            UpdateMass();
        }

        return true;
    }

    private Vector3 lastVelocity;

    void FixedUpdate()
    {
        if ( body )
            lastVelocity = body.velocity;

        if ( !Dead )
        {
            // The squared distance from the world origin is compared with a squared limit; the NaN
            // test catches a broken physics state.
            float dist = transform.position.sqrMagnitude;
            if ( dist > Constants.projMaxDistSqr || float.IsNaN(dist) )
            {
                Explode(false);
            }
        }
    }

    protected virtual void Explode( bool hit )
    {
        // Dead is set before onDeath runs, so later hits and triggers return early.
        Dead = true;
        onDeath.Invoke();

        if ( breakable )
        {
            if ( renderer != null )
                renderer.enabled = false;

            // Solid colliders are disabled while triggers stay, and the body is frozen while the
            // pieces take over.
            foreach ( var col in GetComponentsInChildren<Collider>() )
            {
                if ( !col.isTrigger )
                    col.enabled = false;
            }
            if ( body )
                body.isKinematic = true;

            if ( elems != null )
            {
                foreach (var elem in elems)
                    elem.Activate();
            }
        }

        else
            StartCoroutine( Destroy() );
    }

    IEnumerator Destroy()
    {
        float totalDuration = 2f;
        float duration = totalDuration;
        while( duration > 0f )
        {
            // Scale shrinks linearly from 1 to 0 over two seconds, e.g. 0.5 s in gives 0.75.
            float scale = duration / totalDuration;
            transform.localScale = new Vector3(scale, scale, scale);
            yield return new WaitForEndOfFrame();
            duration -= Time.deltaTime;
        }

        // This is Unity's object Destroy, not the coroutine of the same name.
        Destroy(gameObject);
        yield return null;
    }
}
