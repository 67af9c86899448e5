/*
 * Makes the camera follow the Player-tagged object. Each frame it eases its x toward the player's
 * x and its z toward a point 16 units behind the player, leaving its height unchanged. A fixed
 * Lerp fraction per frame makes the camera lag and settle rather than snap.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    private GameObject _playerGo;
    // Start is called before the first frame update
    void Start()
    {
        _playerGo = GameObject.FindGameObjectWithTag("Player");
    }

    // Update is called once per frame
    void Update()
    {
        float deltaX = this.gameObject.transform.position.x - _playerGo.transform.position.x;
        float deltaZ;

        if (deltaX >= 0.5 || deltaX <= 0.5)
        {
            // The target keeps the camera's own y and z, so this step only moves along x, by 2% of
            // the remaining gap per frame.
            Vector3 fixedPos = new Vector3(_playerGo.transform.position.x,
                                           this.gameObject.transform.position.y,
                                           this.gameObject.transform.position.z);
            this.gameObject.transform.position = Vector3.Lerp(this.gameObject.transform.position, fixedPos, 0.02f);
        }

        deltaZ = _playerGo.transform.position.z - this.gameObject.transform.position.z;
        
        // Both branches aim for a z where the player is exactly 16 units ahead; e.g. player z 30
        // and camera z 10 give deltaZ 20 and target z 14, and a 3% step moves the camera to 10.12.
        if(deltaZ > 16)
        {
            float aux = deltaZ - 16;
            Vector3 fixedPos = new Vector3(this.gameObject.transform.position.x,
                                           this.gameObject.transform.position.y,
                                           this.gameObject.transform.position.z + aux);
            this.gameObject.transform.position = Vector3.Lerp(this.gameObject.transform.position, fixedPos, 0.03f);
        }
        else if (deltaZ < 16)
        {
            float aux = 16 - deltaZ;
            Vector3 fixedPos = new Vector3(this.gameObject.transform.position.x,
                                           this.gameObject.transform.position.y,
                                           this.gameObject.transform.position.z - aux);
            this.gameObject.transform.position = Vector3.Lerp(this.gameObject.transform.position, fixedPos, 0.03f);
        }
    }

}
