/*
 * Supplies an EnhancedScroller with vehicle cells backed by a FarmModel. The caller sets the click
 * callback and model first. Show then makes this object the scroller's delegate, caches the
 * vehicle count and reloads. Hide clears the callback and model, and a null model stops Update
 * from refreshing the visible cells' buttons each frame. GetCellView injects dependencies into
 * each recycled cell once, then gives it the current model and callback.
 */
using zaltanix.injection;
using EnhancedUI.EnhancedScroller;
using UnityEngine;

namespace zaltanix.idlecats
{
    public class VehiclesScroller : MonoBehaviour, IEnhancedScrollerDelegate
    {
        public EnhancedScroller enhancedScroller;
        public VehicleCellView cellViewPrefab;

        public FarmModel farmModel { get; private set; }

        private VehicleCellView.OnVehicleCellViewClick _clickCallback;
        private int _maxVehicles;

        public void SetClickCallback(VehicleCellView.OnVehicleCellViewClick clickCallback)
        {
            _clickCallback = clickCallback;
        }

        public void SetFarmModel(FarmModel newFarmModel)
        {
            farmModel = newFarmModel;
        }

        public void Show()
        {
            gameObject.SetActive(true);

            enhancedScroller.Delegate = this;
            // Cached before ReloadData because GetNumberOfCells returns _maxVehicles during the
            // reload; if farmModel is still null, this call throws.
            _maxVehicles = farmModel.GetMaxVehicles();
            enhancedScroller.ReloadData();
        }

        public void Hide()
        {
            gameObject.SetActive(false);

            _clickCallback = null;
            farmModel = null;
        }

        public void RefreshPrices(int vehicleLevel, int upgradedDataIndex)
        {
            // The cell just after the upgraded index is newly unlocked and gets a full Refresh,
            // while other visible cells at the same vehicle level only update their prices. For
            // example, upgradedDataIndex 3 fully refreshes cell 4.
            int maxVehicleUnlockedIndex = upgradedDataIndex + 1;

            for(int i = 0; i < enhancedScroller.activeCellViews.Count; ++i)
            {
                // The cast holds because GetCellView only creates cells from the VehicleCellView
                // prefab.
                VehicleCellView vehicleCellView = (VehicleCellView) enhancedScroller.activeCellViews[i];
                
                if(vehicleCellView.dataIndex == maxVehicleUnlockedIndex)
                    vehicleCellView.Refresh();
                else if(vehicleCellView.vehicleLevel == vehicleLevel)
                    vehicleCellView.RefreshPrice();
            }
        }

        private void Update()
        {
            if(farmModel == null)
                return;

            for(int i = 0; i < enhancedScroller.activeCellViews.Count; ++i)
            {
                VehicleCellView vehicleCellView = (VehicleCellView) enhancedScroller.activeCellViews[i];
                vehicleCellView.RefreshButton();
            }
        }

        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            return _maxVehicles;
        }

        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            // Every row has the same fixed height.
            return 212.78f;
        }

        public IEnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            VehicleCellView cellView = (VehicleCellView) scroller.GetCellView(cellViewPrefab);

            // Recycled cells keep their isInjected flag, so injection runs once per cell object;
            // if no container exists yet, the cell is retried the next time it is reused.
            if(!cellView.isInjected && InjectionSystem.Zenject != null)
            {
                InjectionSystem.Zenject.InjectGameObject(cellView.gameObject);
                cellView.isInjected = true;
            }

            cellView.name = "Cell " + dataIndex;
            cellView.dataIndex = dataIndex;
            cellView.cellIndex = cellIndex;

            // Reassigned on every reuse, so a recycled cell takes the model and callback in place
            // at this reload.
            cellView.SetFarmModel(farmModel);
            cellView.SetClickCallback(_clickCallback);
            
            cellView.Show();

            return cellView;
        }
    }
}
