// Part of the plain stand-in for the Unity engine's API (Unity is not here): the camera, taken to
// look straight down (-y) at the field, showing orthographicSize units either side of it along z.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 10f;
        public float aspect => (float)Screen.width / Screen.height;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                    if (go.GetComponent<Camera>() is Camera c && c.enabled) return c;
                return null;
            }
        }

        Vector3 ViewportToGround(Vector3 v) => new Vector3(
            transform.position.x + (v.x - 0.5f) * 2f * orthographicSize * aspect,
            transform.position.y - v.z,
            transform.position.z + (v.y - 0.5f) * 2f * orthographicSize);

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 p = ViewportToGround(new Vector3(position.x / Screen.width, position.y / Screen.height, 0f));
            return new Ray(p, Vector3.down);
        }
        public Vector3 WorldToViewportPoint(Vector3 position) => new Vector3(
            (position.x - transform.position.x) / (2f * orthographicSize * aspect) + 0.5f,
            (position.z - transform.position.z) / (2f * orthographicSize) + 0.5f,
            transform.position.y - position.y);
    }
}
