// MenuNavigator, DropDownMode OnHover with slow effect: hovering a parent entry slides its
// sub-menu open, and leaving it slides it closed.
$(document).ready(function () {
    $("#expnav ul.subnav").parent().hover(
        function () { $(this).children("ul.subnav").stop(true, true).slideDown("slow"); },
        function () { $(this).children("ul.subnav").stop(true, true).slideUp("slow"); });
});
