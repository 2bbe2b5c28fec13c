using UnityEngine;
using ElveTro.Common.Profile;
using ElveTro.Common.UI;

/// <summary>
/// Контроллер камеры для управления перемещением и масштабированием на карте.
/// </summary>
public class MapCameraController : MonoBehaviour {
    /// <summary>
    /// SpriteRenderer фона карты.
    /// </summary>
    [SerializeField]
    SpriteRenderer backgroundRenderer;

    /// <summary>
    /// Transform камеры, кешированный в Awake.
    /// </summary>
    Transform tr;

    /// <summary>
    /// Флаг, указывающий, выполняется ли перемещение на цель.
    /// </summary>
    bool isMoveTarget;

    /// <summary>
    /// Начальная позиция мыши при начале перетаскивания.
    /// </summary>
    Vector3 startMouseDragPos;

    /// <summary>
    /// Настройки масштабирования карты из профиля.
    /// </summary>
    MapZoomProfileData mapSettings;

    /// <summary>
    /// Вызывается при инициализации. Загружает сохраненную позицию и размер камеры из профиля.
    /// </summary>
    void Awake() {
        // Кешируем Transform
        tr = transform;

        // Загружаем сохраненные настройки камеры
        mapSettings = ProfileManager.GetProfileData<MapZoomProfileData>();

        // Если настройки не инициализированы, используем текущее состояние камеры
        if (mapSettings.cameraSize == -1000f || mapSettings.xPos == -1000f ||
            mapSettings.yPos == -1000f || mapSettings.zPos == -1000f) {
            // -1000 in any field marks settings that were never saved. The camera's scene values
            // become the stored defaults.
            mapSettings.cameraSize = Camera.main.orthographicSize;
            mapSettings.xPos = tr.position.x;
            mapSettings.yPos = tr.position.y;
            mapSettings.zPos = tr.position.z;
            ProfileManager.Save();
        } else {
            // Применяем сохраненную позицию и размер камеры
            tr.position = new Vector3(mapSettings.xPos, mapSettings.yPos, mapSettings.zPos);
            Camera.main.orthographicSize = mapSettings.cameraSize;
        }
    }

    /// <summary>
    /// Обновляет состояние камеры каждый кадр. Обрабатывает перетаскивание мыши и масштабирование колесиком.
    /// </summary>
    void Update() {

        // Получаем значение колесика мыши один раз
        float scrollAxis = Input.GetAxis("Mouse ScrollWheel");

        if (!isMoveTarget) { // Обрабатываем перетаскивание только если камера не в режиме перемещения

            // Проверяем блокировки
            if (UIManager.IsUIDialogVisible) return;
            // These returns leave Update entirely, so wheel zoom is blocked as well as dragging.
            if (UIManager.IsBlockedScroll) return;

            // Начало перетаскивания
            if (Input.GetMouseButtonDown(0) && Camera.main.orthographicSize < 10.63f) {
                // Кешируем позицию мыши в мировых координатах
                Vector3 mouseWorldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                startMouseDragPos = new Vector3(mouseWorldPos.x, mouseWorldPos.y, tr.position.z);
            }

            // Перетаскивание карты
            if (Input.GetMouseButton(0) && startMouseDragPos != Vector3.zero
                && Camera.main.orthographicSize < 10.63f) {
                // Вычисляем смещение мыши
                Vector3 mouseWorldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                // Start minus current cursor world point. Moving the camera by this offset puts
                // the grabbed point back under the cursor, so the offset shrinks toward zero as
                // the view catches up.
                Vector3 dragOffset = startMouseDragPos - mouseWorldPos;

                // Создаем целевую позицию
                Vector3 targetPos = new Vector3(tr.position.x + dragOffset.x, tr.position.y + dragOffset.y, tr.position.z);

                // Применяем плавное перемещение с ограничением границ
                tr.position = Vector3.MoveTowards(tr.position, targetPos, Time.deltaTime * 50f);
                // Clamping after each step keeps the view inside the background.
                UpdateClamps();
            }
        }

        // Масштабирование колесиком мыши (работает в обоих режимах)
        if (scrollAxis != 0f) { // Проверяем прокрутку колесика

            float orthographic = Camera.main.orthographicSize;

            // Проверяем допустимый диапазон приближения
            if (orthographic >= 3f && orthographic <= 10.99f) {
                // Positive scroll lowers the size, which zooms in. Size 5 with an axis value of
                // 0.1 becomes 4.9.
                orthographic -= scrollAxis;

                // Ограничиваем минимальный и максимальный размер камеры
                if (orthographic < 4.7f) {
                    // Any size from 3 up to 4.7 snaps to 4.7 on the next scroll.
                    orthographic = 4.7f;
                } else if (orthographic > 10.6f) {
                    // 10.6 is below the 10.63 drag cut-off, so every size the wheel can reach
                    // still allows dragging.
                    orthographic = 10.6f;
                }
            }

            // Применяем размер камеры, только если он изменился
            if (Camera.main.orthographicSize != orthographic) {
                Camera.main.orthographicSize = orthographic;
                // A larger size narrows the allowed range, so the position is clamped again after
                // resizing.
                UpdateClamps();
            }
        }
    }
    /// <summary>
    /// Перемещает камеру к указанной цели с установкой фиксированного размера.
    /// </summary>
    /// <param name="target">Целевая позиция камеры.</param>
    /// <param name="orthographic">Размер камеры (orthographic size).</param>
    public void MoveTarget(Vector2 target, float orthographic) {

        // Устанавливаем фиксированный размер камеры перед перемещением
        Camera.main.orthographicSize = orthographic;

        // Вызываем основной метод перемещения
        MoveTarget(target, "");
    }

    /// <summary>
    /// Перемещает камеру к указанной цели и сохраняет новое состояние в профиль.
    /// </summary>
    /// <param name="target">Целевая позиция камеры.</param>
    /// <param name="levelName">Параметр зарезервирован (не используется в текущей реализации).</param>
    public void MoveTarget(Vector2 target, string levelName) {

        // Устанавливаем флаг перемещения для блокировки ручного управления камерой
        isMoveTarget = true;

        // Кешируем текущую позицию камеры
        Vector3 cameraTransform = tr.position;

        // Создаем целевую позицию, сохраняя Z координату камеры
        Vector3 targetPos = new Vector3(target.x, target.y, cameraTransform.z);

        // Сразу перемещаем камеру
        tr.position = targetPos;

        // Применяем ограничения границ с новым размером камеры
        UpdateClamps();

        isMoveTarget = false;
    }

    /// <summary>
    /// Ограничивает позицию камеры границами фонового изображения и сохраняет новое состояние.
    /// </summary>
    void UpdateClamps() {

        // Инициализируем позицию по умолчанию
        Vector3 targetPos = new Vector3();

        // Кешируем текущую позицию камеры
        Vector3 tempPos = tr.position;

        // Кешируем размер камеры для избежания обращений к Camera.main
        float camSize = Camera.main.orthographicSize;

        // Соотношение сторон экрана для корректного масштабирования
        float screenRatio = 1.777778f;

        // Вычисляем границы видимости камеры с учетом соотношения сторон
        float camHalfWidth = camSize * screenRatio;
        // These are world-space bounds, so they include the renderer's scale and position.
        Vector3 bgSize = backgroundRenderer.bounds.size;

        // Вычисляем допустимое смещение камеры по X
        float clampWidth = bgSize.x * 0.5f - camHalfWidth;
        // Orthographic size is half the view height, so it is subtracted directly. Example: a
        // 40×20 background at size 5 gives clampWidth 20 − 8.89 = 11.11 and clampHeight 10 − 5 =
        // 5.
        float clampHeight = bgSize.y * 0.5f - camSize;

        // Кешируем центр фона
        Vector3 bgCenter = backgroundRenderer.bounds.center;

        // Ограничиваем позицию камеры границами в пределах видимости фона
        targetPos.x = Mathf.Clamp(tempPos.x, bgCenter.x - clampWidth, bgCenter.x + clampWidth);
        targetPos.y = Mathf.Clamp(tempPos.y, bgCenter.y - clampHeight, bgCenter.y + clampHeight);
        // Z is carried over so the camera keeps its depth, because targetPos starts as zero.
        targetPos.z = tempPos.z;

        // Применяем ограниченную позицию
        tr.position = targetPos;

        // Сохраняем новое состояние камеры в профиль
        mapSettings.xPos = targetPos.x;
        mapSettings.yPos = targetPos.y;
        mapSettings.zPos = targetPos.z;
        mapSettings.cameraSize = camSize;
        // This writes the profile on every call, including each drag frame and each scroll step.
        ProfileManager.Save();
    }
}
