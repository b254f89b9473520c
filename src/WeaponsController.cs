using UnityEngine;
using System.Collections;

/// Контроллер оружия
public class WeaponsController : MonoBehaviour {
    public weaponController[] weapons;
    public weaponController currentWeapon;
    public GUIText currentWeaponGUIText;
    public GameController gameController;

    public UITexture WeaponIcon;
    public EasyButton button;
    public UILabel ammoUI;

    private Ray ray; //!< луч, который пускается в ту сторону куда кликнул пользователь
    private RaycastHit hit; //!< цель куда попал луч из ray
    public LayerMask groundLayer; //!< слой, по которому проверяется попадание луча из ray
    private int index;
    private int skipped; //!< how many empty weapons NextWeapon is skipping in a row

    public UIButton button1;
    public Transform testSphere; //!< НЕ ИСПОЛЬЗУЕТСЯ

    /// <summary>
    /// weapons must be non-empty. index starts at 0.
    /// </summary>
    void Start() {
        currentWeapon = weapons[index];
        StartCoroutine(HideWeapons());
    }

    /// IEnumerator который прячет все оружие после
    /// инициализации
    IEnumerator HideWeapons() {
        // Hiding runs 0.1 s after Start. From index 0, the two calls land on index 2 when no
        // weapon is skipped. Each call also refreshes the icon and plays the switch sound.
        yield return new WaitForSeconds(0.1f);
        foreach (weaponController weapon in weapons)
            weapon.Hide();

        NextWeapon();
        NextWeapon();
    }

    /// SimpleTap метод EasyTouch plugin. Вызывается когда пользователь
    /// кликает на экран, кроме случаев когда:
    ///         - тап по UI (иконка оружия, стрелки смены оружия)
    ///         - уже происходит выстрел.
    ///
    void On_SimpleTap(Gesture gesture) {
        // Taps over NGUI widgets are ignored.
        if (UICamera.hoveredObject != null)
            return;
        
        if(!currentWeapon.shooting) {
            for (int i = 0; i < Input.touchCount; ++i) {
                Touch touch = Input.GetTouch (i);
                ray = Camera.main.ScreenPointToRay(touch.position);
                if(Physics.Raycast(ray, out hit, Mathf.Infinity, groundLayer)) {
                    // A hit on layer 16 leaves the whole handler, so the remaining touches are not
                    // processed either.
                    if(hit.transform.gameObject.layer == 16)
                        return;
                    //слой для кнопки выстрела, что бы не стрелять когда на нее жмешь.
                    currentWeapon.shootDirection = hit.point - currentWeapon.barrel.position;
                    StartCoroutine(currentWeapon.Shooting());
                }
            }
        }
    }

    /// обновление иконки оружия, когда патроны полные
    void Update() {
        // The icon and ammo label are reloaded every frame while ammo is full.
        if (currentWeapon.ammo == currentWeapon.maxAmmo)
            UpdateWeaponIcon();
    }

    /// переключение на следующее оружие
    public void NextWeapon() {
        print("next weapon!");
        // Wraps from the last weapon back to 0.
        if(index == weapons.Length - 1 )
            index = 0;
        else
            index++;

        // A weapon with ammo -1 is skipped before switching. One with ammo 0 is switched to and
        // then skipped, unless every weapon has been skipped already.
        if(weapons[index].ammo == -1)
            NextWeapon();

        ChangeWeapon();

        if(currentWeapon.ammo == 0 && skipped < weapons.Length) {
           skipped++;
           NextWeapon();
           skipped--;
        }

        UpdateWeaponIcon();
        audio.Play();
    }

    public void UpdateUI(string text) {
        ammoUI.text = text;
    }
    
    /// переключение на предыдущее оружие!
    public void PrevWeapon() {
        // Unlike NextWeapon, this skips no weapon, leaves the icon as it is and plays no sound.
        if(index == 0)
            index = weapons.Length - 1;
        else
            index--;
        
        ChangeWeapon();
    }

    /// Обновление иконки оружия и количества патрон на `UILabel ammoUI`
    void UpdateWeaponIcon() {
        // Loads Resources/Weapons/<weapon name>. A missing texture yields null.
        WeaponIcon.mainTexture = Resources.Load("Weapons/" + currentWeapon.name) as Texture2D;
        UpdateUI(currentWeapon.ammo + " / " + currentWeapon.maxAmmo);
    }
    
    /// Смена текущего оружия: прячет старое, показывает новое
    /// и выводит его название.
    void ChangeWeapon() {
        currentWeapon.Hide();
        currentWeapon = weapons[index];
        currentWeapon.Show();
        currentWeaponGUIText.text = currentWeapon.name;
    }
}
