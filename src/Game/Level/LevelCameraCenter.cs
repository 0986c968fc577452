/*
 * Shifts the main camera horizontally so that a view narrower or wider than 16:9 is placed by
 * _cameraOffset, from -1 to 1, both in play and in edit mode.
 */
using UnityEngine;

namespace Belmera.Game.Level {
    [ExecuteInEditMode]
    public class LevelCameraCenter : MonoBehaviour {
        [Range(-1, 1)]
        [SerializeField]
        private float _cameraOffset;

        private void MoveCamera() {
            if (!Camera.main) {
                return;
            }

            var orthographicCameraHeightSize = Camera.main.orthographicSize * 2d;
            var orthographicCameraWidthSize = orthographicCameraHeightSize * Camera.main.aspect;
            var maxWidthSize = orthographicCameraHeightSize * 16 / 9d;
            // At size 5 and a 4:3 aspect, the height is 10, the width 13.33 and the max width
            // 17.78, so an offset of 1 gives x 2.22; a 16:9 view always gives 0.
            var translateX = (float)(maxWidthSize - orthographicCameraWidthSize) * _cameraOffset / 2;

            Camera.main.transform.position = new Vector3(translateX, Camera.main.transform.position.y, Camera.main.transform.position.z);
        }

        private void Awake() {
            MoveCamera();
        }

        private void OnValidate() {
            MoveCamera();
        }
    }
}
