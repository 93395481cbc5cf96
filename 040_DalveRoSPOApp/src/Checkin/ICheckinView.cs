/*
 * Saga view for check-in, filled from CheckinViewData and able to show its check-in page.
 */
using DalveRo.Kit;

namespace DalveRo.SPO.App.Checkin {

  public interface ICheckinView: ISagaView, IPurgeable {

    void Initialize(CheckinViewData data);

    void ShowCheckinPage();
  }
}
