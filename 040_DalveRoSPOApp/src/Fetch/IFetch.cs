/*
 * Starts fetch, checkout and validate runs. Fetch and checkout each take packages or a URL, and
 * fetch can also go by chronicle id. Unlike ICheckin and most other starters here, this interface
 * does not extend IPurgeable.
 */
using System.Collections.Generic;
using DalveRo.Kit;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Checkin;
using DalveRo.SPO.Domain.Checkout;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Fetch;

namespace DalveRo.SPO.App.Fetch {
  public interface IFetch {

    void StartFetch(Message src, IEnumerable<FetchFilePackage> pkgs, ISession session);

    void StartFetch(Message src, string url, ISession session);

    void StartFetchById(Message src, string chronicleId, ISession session);

    void StartCheckout(Message src, IEnumerable<CheckoutPackage> pkgs, ISession session);

    void StartCheckout(Message src, string url, ISession session);

    /// <summary>
    /// This checkout overload takes a chronicle id and, unlike every other method here, no session.
    /// </summary>
    void StartCheckout(Message src, string chronicleId);

    void StartValidate(Message src, string url, ISession session);
  }
}
