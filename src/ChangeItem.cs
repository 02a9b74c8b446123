/*
 * Single shared instance that spawns the player's chosen car under transformPos and keeps the
 * current arena ID. Initialize starts both from the values saved in PlayerPrefs. Every car request
 * goes through LoadCarByCarID, which starts StartLoading. StartLoading hides the current car,
 * waits one fixed step, destroys it and calls CreateCar. CreateCar sets up the new car and clears
 * IsLoading. UIMenuManager is told when loading starts and ends, and after each car or arena
 * change.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ChangeItem : MonoBehaviour
{
    private static ChangeItem _main;
    public static ChangeItem main { get { return _main; } }

    public Transform transformPos;

    public int CurrentCarID;
    public int CurrentArenaID;
    private int CurrentCarListID;

    private bool IsLoading;

    public static Transform CarTransform { get { return main.carTransform; } }
    public static PlayerInfo CarInfo { get { return main.carInfo; } }

    private Transform carTransform;
    private PlayerInfo carInfo;
    public FlaresManager flaresManager;
    public float brightnessFlares;

    void Awake()
    {
        // The first instance to wake becomes main. A later instance removes only this component
        // and leaves its GameObject in place.
        if (!_main) _main = this;
        else Destroy(this);
    }
    void Start()
    {

    }


    public static void Initialize()
    {
        // This call does nothing if no instance has woken yet.
        if (!main) return;

        main.InitCars();
        main.InitArenas();
    }

    private void InitCars()
    {

        CreateCar(SelectedCar);
    }
    public void LoadCarByCarName(string carName)
    {
        // If no car has this name, FirstOrDefault returns a default pair whose Key is 0, so car ID
        // 0 is requested.
        LoadCarByCarID(ContentManager.Cars.Where(x =>x.Value == carName).FirstOrDefault().Key);
    }
    public void LoadCarByListID(int listID)
    {
        // listID is a position in the key order of the dictionary, not a car ID. A position
        // outside the range throws.
        LoadCarByCarID(ContentManager.Cars.Keys.ToList()[listID]);
    }

    public void LoadCarByCarID(int carID)
    {
        // Further requests are ignored while a car is loading, until CreateCar clears IsLoading.
        if (CurrentCarID == carID || IsLoading) return;

        IsLoading = true;
        StartCoroutine(StartLoading(carID));
    }

    private IEnumerator StartLoading(int carID)
    {
        // The old car is only hidden here. It is destroyed after one fixed step, just before the
        // new one is created.
        CarTransform.gameObject.SetActive(false);

        UIMenuManager.LoadingCar(true);

        yield return new WaitForFixedUpdate();

        Destroy(CarTransform.gameObject);

        CreateCar(carID);
    }
    void CreateCar(int carID)
    {

       
        // STREAMING_ASSETS loads the prefab from the asset bundle. Any other value loads it from
        // Resources by the same car name.
        GameObject car = Instantiate((ASSETBUNDLES.LoadType == ASSETBUNDLES.LOADTYPE.STREAMING_ASSETS) ?  ASSETBUNDLES.LoadAsset<GameObject>(ASSETBUNDLES.KeyCars, ContentManager.Cars[carID]): Resources.Load<GameObject>("Prefabs/Vehicles/"+ContentManager.Cars[carID]));
        if(ContentManager.Cars[carID] == "Bus")
		{
            car.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);

        }
        if (ContentManager.Cars[carID] == "Christmas Truck")
        {
            car.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);

        }

        UIMenuManager.LoadingCar(false);

        Rigidbody rb = car.GetComponent<Rigidbody>();

        if (car.GetComponent<FlaresManager>())
        {
            flaresManager = car.GetComponent<FlaresManager>();
            flaresManager.SetBrightnessFlares(brightnessFlares);
        }
        // The main body is locked on X and Z but can still move vertically and rotate. The bodies
        // in hjRbs below are also locked in rotation.
        rb.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;

        if (car.GetComponent<RCCCarControllerV2>())
        {
            foreach (Rigidbody RB in car.GetComponent<RCCCarControllerV2>().hjRbs)
            {
                RB.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
            }
        }


        // Parenting the car to transformPos and copying its position and rotation puts the car
        // exactly at that anchor.
        carTransform = car.transform;
        carTransform.SetParent(transformPos);
        CarTransform.SetPositionAndRotation(transformPos.position, transformPos.rotation);

        IsLoading = false;
        CurrentCarID = carID;
        // CarPlus and CarMinus step from this list position.
        CurrentCarListID = ContentManager.Cars.Keys.ToList().IndexOf(carID);

        UIMenuManager.main.CarStatusButton();
    }

    public void CarPlus()
    {
        // With 5 cars, position 4 wraps to 0.
        LoadCarByListID(CurrentCarListID < ContentManager.Cars.Count - 1 ? CurrentCarListID + 1 : 0);
    }
    public void CarMinus()
    {
        // With 5 cars, position 0 wraps to 4.
        LoadCarByListID(CurrentCarListID > 0 ? CurrentCarListID - 1 : ContentManager.Cars.Count - 1);
    }

    private static int SelectedCar
    {
        // GetInt returns 0 when the key is not set, so car ID 0 is the default.
        get { return PlayerPrefs.GetInt("selectcar"); }
    }
    private static int SelectedArena
    {
        get { return PlayerPrefs.GetInt("gamearena"); }
    }
    private void InitArenas()
    {
        // As with cars, arena ID 0 is the default when nothing is saved.
        CurrentArenaID = SelectedArena;

        UIMenuManager.main.ArenaStatusButton();
    }
    public void ArenaPlus()
    {
        // This treats arena IDs as the range 0 to Count-1 with no gaps.
        ArenaSet(CurrentArenaID < ContentManager.Arenas.Count - 1 ? CurrentArenaID + 1 : 0);
    }
    public void ArenaMinus()
    {
        ArenaSet(CurrentArenaID > 0 ? CurrentArenaID - 1 : ContentManager.Arenas.Count - 1);
    }

    public void ArenaSet(int id)
    {
        // Setting the same ID again does not refresh the UI.
        if (CurrentArenaID == id) return;

        CurrentArenaID = id;

        UIMenuManager.main.ArenaStatusButton();
    }
    [ContextMenu("RUN")]
    void RUN()
    {
        // This editor menu action deletes only the saved "noads" key.
        PlayerPrefs.DeleteKey("noads");
    }
}
