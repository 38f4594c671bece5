/*
 * Holds the role and name text meshes for one credits row.
 */
using UnityEngine;

public class CreditsElement : MonoBehaviour 
{
    public tk2dTextMesh role;
    public tk2dTextMesh peoplename;
}
