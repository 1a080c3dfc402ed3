/*
 * On Awake, allocates a LoadedBlock grid sized to the assigned Grid's width and height.
 */
using UnityEngine;
using UnityEngine.UI;


public class EnemyBlock : MonoBehaviour {
    private LoadedBlock loadedBlock;
    [SerializeField]
    private Grid grid;
    [SerializeField]
    private CreateBlock createBlock;

    private void Awake() {
        loadedBlock = new LoadedBlock(this.grid.Width, this.grid.Height);
    }

    public void DisplayBlock(){

    }
}
